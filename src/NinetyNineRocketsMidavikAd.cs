/*
 * Promo ad whose extra button opens the other game's store page for the current platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class NinetyNineRocketsMidavikAd : MidavikAd
{
    [SerializeField] private Button _openLinkButton;
    [SerializeField] private string _IOSLink = "https://store.example/app/99-rockets?platform=ios";
    [SerializeField] private string _androidLink = "https://store.example/app/99-rockets?platform=android";

    private void Awake()
    {
        _openLinkButton.onClick.AddListener(HandleOpenButtonClicked);
    }

    /// <summary>
    /// Only iPhone and Android players open a link; other platforms, including the editor, just log
    /// a message.
    /// </summary>
    private void HandleOpenButtonClicked()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(_IOSLink);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(_androidLink);
        }
        else
        {
            Debug.Log("Unsupported platform");
        }
    }
}
