/*
 * Gift tab. Show activates the content and, depending on whether any unopened gifts exist, picks
 * the localized "available" or "unavailable" text and shows or hides the open button. Pressing the
 * button raises OnOpenGift, and Hide only deactivates the content.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class GiftCategoryView : MonoBehaviour
{
    [SerializeField]
    private Text _bodyText;

    [SerializeField]
    private Button _giftButton;

    [SerializeField]
    private GameObject _content;

    GameData _gameData;

    public System.Action OnOpenGift;
    
    public virtual void Init(GameData pGameData)
    {
        _gameData = pGameData;

        _giftButton.onClick.AddListener(HandleOpenGiftButtonClicked);
    }

    public virtual void Show()
    {
        _content.SetActive(true);
        
        // The button is hidden when there are no unopened gifts, so OnOpenGift can only fire while
        // at least one gift is waiting.
        if (_gameData.GiftData.GetAllUnopenedGifts().Count > 0)
        {
            _bodyText.text = ScriptLocalization.Get("customize.gift.available");
            _giftButton.gameObject.SetActive(true);
        }
        else
        {
            _bodyText.text = ScriptLocalization.Get("customize.gift.unavailable");
            _giftButton.gameObject.SetActive(false);
        }
    }

    void HandleOpenGiftButtonClicked()
    {
        if (OnOpenGift != null)
        {
            OnOpenGift();
        }
    }

    public void Hide()
    {
        _content.SetActive(false);
    }
}
