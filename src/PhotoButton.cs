/*
 * Takes a screenshot, flashes the screen white and opens the native share sheet with the image and
 * localized text. HandleClick raises OnBeforeScreenshot, starts DelayedShare and sends a photo
 * analytics event. DelayedShare removes any old file, waits, captures, fades the flash, polls
 * until the file exists and then shares. OnAfterScreenshot fires when NativeShare reports
 * completion. Init must run first to attach the click and supply the flash image and analytics.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PhotoButton : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    private Image _cameraFlashImage;
    private SelletecAnalytics _analytics;
    private string _screenshotName = "screenshot.png";

    public Action OnBeforeScreenshot;
    public Action OnAfterScreenshot;

    [SerializeField]
    private RectTransform _sliderBackground;
    [SerializeField]
    private ContentSizeFitter _fitter;

    public void Init(GameData pGameData, Image cameraFlashImage, SelletecAnalytics pAnalytics)
    {
        _button.onClick.AddListener(HandleClick);

        _cameraFlashImage = cameraFlashImage;
        _analytics = pAnalytics;
        Vector3 hiddenPosition = _sliderBackground.localPosition;
        // Parks the slider two widths to the left, so a rect 200 wide moves to x = -400 and stays
        // out of view until ToggleText(true).
        hiddenPosition.x = -_sliderBackground.rect.width * 2;
        _sliderBackground.localPosition = hiddenPosition;
    }

    public void ToggleText(bool pVisible)
    {
        // StartCoroutine needs an active object, so the fitter refresh is skipped while the button
        // is hidden.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateFitter());
        }
        if (pVisible)
        {
            LeanTween.move(_sliderBackground, Vector3.zero, 0.25f);
        }
        else
        {
            Vector3 hiddenPosition = _sliderBackground.localPosition;
            hiddenPosition.x = -_sliderBackground.rect.width * 2;
            LeanTween.move(_sliderBackground, hiddenPosition, 0.25f);
        }
    }

    private IEnumerator UpdateFitter()
    {
        // Turning the fitter off for one frame and back on makes it recompute the size for the
        // changed content.
        _fitter.enabled = false;
        yield return new WaitForEndOfFrame();
        _fitter.enabled = true;
    }

    #region Event Handler
    private void HandleClick()
    {
        string message = I2.Loc.ScriptLocalization.Get("customize.share.text");
        string messageUrl = I2.Loc.ScriptLocalization.Get("customize.share.url");
        string subject = I2.Loc.ScriptLocalization.Get("customize.share.subject");

        if (OnBeforeScreenshot != null)
        {
            OnBeforeScreenshot();
        }

        StartCoroutine(DelayedShare(message, messageUrl, subject));

        _analytics.SendPhotoEvent();
    }

    private IEnumerator DelayedShare(string pMessageBody, string pMessageURL, string pSubject)
    {
        // The capture below is given only the file name; this full path is where the polling loop
        // waits for it to appear.
        string screenShotPath = Application.persistentDataPath + Path.AltDirectorySeparatorChar + _screenshotName;

        // Deleting the old file first makes the existence loop wait for the new capture instead of
        // finding the previous one.
        if (File.Exists(screenShotPath))
        {
            File.Delete(screenShotPath);
        }

        // The wait leaves OnBeforeScreenshot listeners 1.5 seconds to change the scene before the
        // capture is taken.
        yield return new WaitForSeconds(1.5f);

        ScreenCapture.CaptureScreenshot(_screenshotName);

        // Two end-of-frame waits let the capture run before the flash image is switched on, so the
        // flash is not in the picture.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        _cameraFlashImage.gameObject.SetActive(true);
        _cameraFlashImage.color = Color.white;
        LeanTween.alpha(_cameraFlashImage.rectTransform, 0, 1).setOnComplete(() =>
        {
            _cameraFlashImage.gameObject.SetActive(false);
        });

        // Polls every 0.05 seconds until the file is on disk, then waits a further 0.1 seconds
        // before sharing.
        while (!File.Exists(screenShotPath))
        {
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(0.1f);

        string combinedMessage = pMessageBody + "\n" + pMessageURL;

        NativeShare.ShareFile(screenShotPath, pSubject, combinedMessage, string.Empty);
        // The completion handler removes itself, so each share adds one subscription and removes
        // one.
        NativeShare.OnShareCompleted += HandleShareComplete;

    }

    private void HandleShareComplete(NativeShare.SharingResult pResult)
    {
        NativeShare.OnShareCompleted -= HandleShareComplete;

        if (OnAfterScreenshot != null)
        {
            OnAfterScreenshot();
        }
    }
    #endregion
}
