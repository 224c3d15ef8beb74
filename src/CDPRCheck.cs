/*
 * Shows a privacy settings popup once the remote settings update and the scene loader's
 * all-scenes-loaded event have both arrived, in either order. Each handler sets its own flag and
 * checks the other, so whichever event comes second runs the popup check, and repeated events
 * return early. A seen flag kept in player prefs stops the popup in later sessions. Only the close
 * button stores that flag; the settings button opens SettingsUI and destroys the popup without
 * storing it.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class CDPRCheck : MonoBehaviour {

    public bool IsEuropean;
    public bool IsSwedish;
    public bool IsNorweigan;

    public GameObject PrivacySettingsPopupPrefab;
    public Transform Container;

    private GameObject _popup;

    /// <summary>
    /// Together with _allScenesLoaded this gates the popup check, so the check runs at most once
    /// per instance.
    /// </summary>
    private bool _remoteSettingsUpdated;
    private bool _allScenesLoaded;

    private void Awake()
    {     
        SceneLoader sceneLoader = GetComponent<SceneLoader>();
        // The SceneLoader is optional, but without one _allScenesLoaded never becomes true and the
        // popup is never shown.
        if (sceneLoader)
        {
            sceneLoader.OnAllScenesLoaded += AllScenesLoaded;
        }

        RemoteSettings.Updated += RemoteSettingsUpdated;
    }

    /// <summary>
    /// RemoteSettings.Updated is a static event that outlives this object, so the handler is
    /// detached here to stop it being called after destruction.
    /// </summary>
    private void OnDestroy()
    {
        RemoteSettings.Updated -= RemoteSettingsUpdated;
    }

    private void RemoteSettingsUpdated()
    {
        Debug.Log("CDPR: Remote Settings Updated");

        if (_remoteSettingsUpdated)
        {
            return;
        }

        _remoteSettingsUpdated = true;

        if (_allScenesLoaded)
        {
            ShowCDPRPopupIfNotSeen();
        }
    }

    private void AllScenesLoaded()
    {
        Debug.Log("CDPR: All Scenes Loaded");

        if (_allScenesLoaded)
        {
            return;
        }
        _allScenesLoaded = true;
        if (_remoteSettingsUpdated)
        {
            ShowCDPRPopupIfNotSeen();
        }
    }

    private void ShowCDPRPopupIfNotSeen()
    {
        Debug.Log("CDPR: Show Popup Check");
        Debug.Log(Analytics.enabled);
        Debug.Log("Is Swedish:" + RemoteSettings.GetBool("varIsSwedish"));
        Debug.Log("Is IsNorweigan:" + RemoteSettings.GetBool("varIsNorweigan"));
        Debug.Log("Is European:" + RemoteSettings.GetBool("varIsEuropeanUnion"));
        Debug.Log("Is European:" + RemoteSettings.GetString("varRegion"));

        SettingsUI settingsUI = FindObjectOfType<SettingsUI>();

        // Returns before anything is created when the stored flag says the popup was already
        // closed.
        if (GetCDPRPopupSeen())
        {
            return;
        }
        Debug.Log("CDPR: Show Popup Pass");
        CreatePopup();
    }

    private void CreatePopup()
    {
        SettingsUI settingsUI = FindObjectOfType<SettingsUI>();
        // The popup is parented under Container, centred by zeroing its anchored position and
        // moved to the last sibling so it draws above Container's other children.
        _popup = Instantiate(PrivacySettingsPopupPrefab, Container);
        PrivacySettingsPopup popupScript = _popup.GetComponent<PrivacySettingsPopup>();
        _popup.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _popup.transform.SetAsLastSibling();
        popupScript.AddSettingsClickedAction(ShowSettingsAndDestroy);
        popupScript.AddCloseClickedAction(CloseClicked);
    }

    private void CloseClicked()
    {
        SetCDPRPopupSeen(true);
        Destroy(_popup);
    }

    private void ShowSettingsAndDestroy()
    {
        SettingsUI settingsUI = FindObjectOfType<SettingsUI>();
        // Hands over to the settings screen without storing the seen flag, so the popup can appear
        // again in a later session.
        settingsUI.HandlePrivacySettingsPopupButtonClicked();
        Destroy(_popup);
    }

    private bool GetCDPRPopupSeen()
    {
        // HasKey is checked first so that a missing key reads as not seen.
        if (PlayerPrefs.HasKey(ApplicationData.KEY_SEEN_CDPR_POPUP) &&
            PlayerPrefsElite.GetBoolean(ApplicationData.KEY_SEEN_CDPR_POPUP))
        {
            return true;
        }
        return false;
    }

    private void SetCDPRPopupSeen( bool pNewValue )
    {
        PlayerPrefsElite.SetBoolean(ApplicationData.KEY_SEEN_CDPR_POPUP, pNewValue);
    }

    private bool GetIsEuropean()
    {
        // The remote region flag is read only the first time and cached in player prefs; later
        // calls return the cached value even if the remote value has changed.
        if (!PlayerPrefs.HasKey(ApplicationData.KEY_REGION_ISEUROPEAN))
        {
            Debug.Log("Analytics: Is European: " + RemoteSettings.GetBool("varIsEuropeanUnion"));
            PlayerPrefsElite.SetBoolean(ApplicationData.KEY_REGION_ISEUROPEAN, RemoteSettings.GetBool("varIsEuropeanUnion"));
        }

        return PlayerPrefsElite.GetBoolean(ApplicationData.KEY_REGION_ISEUROPEAN);
    }
}
