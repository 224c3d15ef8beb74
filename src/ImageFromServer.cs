/*
 * Shows on the attached Image a sprite named by the remote setting varMessageImage. The setting is
 * read once in Start and again on every RemoteSettings update. Empty values and ones starting with
 * http are ignored, and any other value is loaded from the ServerMessageImages folder under
 * Resources.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageFromServer : MonoBehaviour
{
    private void Start()
    {
        OnRemoteSettingsUpdated();
        RemoteSettings.Updated += OnRemoteSettingsUpdated;
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the static event from calling into this component after it is
        // destroyed.
        RemoteSettings.Updated -= OnRemoteSettingsUpdated;
    }

    private void OnRemoteSettingsUpdated()
    {
        string imagePath = RemoteSettings.GetString("varMessageImage");
        if (!string.IsNullOrEmpty(imagePath))
        {
            if (imagePath.StartsWith("http", StringComparison.Ordinal)) return;

            string path = "ServerMessageImages/" + imagePath;
            showImage(path);
        }
    }

    private void showImage(string path)
    {
        Sprite sprite = Resources.Load<Sprite>(path);
        if (sprite != null)
        {
            GetComponent<Image>().sprite = sprite;
        }
        else
        {
            // When no sprite is found, the current sprite is left in place and the error is only
            // logged.
            Debug.LogError("Server message image not found: " + path);
        }
    }
}
