/*
 * Gives a two-button privacy popup in which outside code registers any number of callbacks for
 * each button. A click runs its list in registration order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class PrivacySettingsPopup : MonoBehaviour
{
    public Button ClosePopupButton;

    public Button ChangeSettingsButton;

    /// <summary>
    /// Callbacks are only ever added, so a callback registered twice runs twice on each click.
    /// </summary>
    private List<Action> OnCloseClicked = new List<Action>();

    private List<Action> OnSettingsClicked = new List<Action>();

    private void Awake()
    {
        ClosePopupButton.onClick.AddListener(OnCloseButtonClicked);
        ChangeSettingsButton.onClick.AddListener(OnChangeSettingsClicked);
    }

  

    private void OnCloseButtonClicked()
    {
        foreach(Action function in OnCloseClicked)
        {
            function();
        }
    }

    private void OnChangeSettingsClicked()
    {
        foreach (Action function in OnSettingsClicked)
        {
            function();
        }
    }

    public void AddSettingsClickedAction(Action onClicked)
    {
        OnSettingsClicked.Add(onClicked);
    }

    public void AddCloseClickedAction(Action onClicked)
    {
        OnCloseClicked.Add(onClicked);
    }

}
