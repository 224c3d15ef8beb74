// Stand-in for NativeShare (not the real library): only what the game calls. Prints the share and reports it completed on the next frame.
using System;
using UnityEngine;

public class NativeShare
{
    public enum SharingResult { Completed }

    public static event Action<SharingResult> OnShareCompleted;

    public static void ShareFile(string filePath, string subject, string message, string title)
    {
        Debug.Log("NativeShare: file '" + filePath + "', subject '" + subject + "', text '" + message + "'" + (string.IsNullOrEmpty(title) ? "" : ", title '" + title + "'"));
        EngineLoop.FrameUpdate -= Complete;
        EngineLoop.FrameUpdate += Complete;
    }

    private static void Complete()
    {
        EngineLoop.FrameUpdate -= Complete;
        if (OnShareCompleted != null) OnShareCompleted(SharingResult.Completed);
    }
}
