/*
 * Shows a rate button until the rate manager reports that the player has rated. A click subscribes
 * to OnComplete and opens the rate dialogue. On completion the button checks the rating again and
 * hides itself if the player rated.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class RateButton : MonoBehaviour
{
    [SerializeField]
    private Image _background;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Button _button;

    private SelletecRateManager _selletecRateManager;

    public void Init( SelletecRateManager pPuckRateMan )
    {
        gameObject.SetActive (true);

        if( !gameObject.activeSelf )
        {
            return;
        }

        _selletecRateManager = pPuckRateMan;
        _button.onClick.AddListener(HandleClick);
        UpdateButton();
    }

    #region Event Handler
    private void HandleClick()
    {
        // The handler is added on each click and removes itself once the manager signals
        // completion.
        _selletecRateManager.OnComplete += HandleRated;
        _selletecRateManager.ShowRateDialogue();
    }

    private void HandleRated()
    {
        UpdateButton();
        _selletecRateManager.OnComplete -= HandleRated;
    }
    #endregion

    public void UpdateButton()
    {
        // Once the player has rated, the button is deactivated and stays hidden.
        if( _selletecRateManager.HasRated() )
        {
            gameObject.SetActive( false );
        }
    }
}
