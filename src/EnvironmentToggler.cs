/*
 * Shows the menu or game environment to match each application state change reported by the
 * ApplicationStateManager.
 */
using UnityEngine;

public class EnvironmentToggler: MonoBehaviour
{
     [SerializeField]
    private ApplicationStateManager _applicationStateManager;

    [SerializeField]
    private GameObject _menuEnvironment;

    [SerializeField]
    private GameObject _gameEnvironment;

    private void Start()
    {
       // Subscribing in Start means any state set before this Start is not seen.
       _applicationStateManager.OnSetState += HandleSetState;
    }

    private void HandleSetState(ApplicationState pNewState)
    {
        // Gameplay shows only the game environment; Customize, GiftLoot and Loot show only the
        // menu one; every other state hides both.
        if (pNewState == ApplicationState.Gameplay)
        {
            _menuEnvironment.SetActive(false);
            _gameEnvironment.SetActive(true);
        }
        else if (pNewState == ApplicationState.Customize || pNewState == ApplicationState.GiftLoot || pNewState == ApplicationState.Loot)
        {
            _menuEnvironment.SetActive(true);
            _gameEnvironment.SetActive(false);
        }
        else
        {
            _menuEnvironment.SetActive(false);
            _gameEnvironment.SetActive(false);
        }
    }
}
