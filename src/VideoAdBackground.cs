/*
 * Backdrop that lives while a video ad plays and destroys itself when AdProvider reports the video
 * closed or failed. OnDestroy unsubscribes both handlers. AdProvider.instance must exist both when
 * it wakes and when it is destroyed.
 */
using UnityEngine;

public class VideoAdBackground : MonoBehaviour
{
    private void Awake()
    {
        AdProvider.instance.OnVideoAdClosed += HandleVideoAdClosed;
        AdProvider.instance.OnExtAdFailed += HandleExtAdFailed;
    }

    private void HandleExtAdFailed()
    {
        Debug.LogError("Video ad background handling failed ad");
        HandleVideoAdClosed();
    }

    private void HandleVideoAdClosed()
    {
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        AdProvider.instance.OnVideoAdClosed -= HandleVideoAdClosed;
        AdProvider.instance.OnExtAdFailed -= HandleExtAdFailed;
    }
}
