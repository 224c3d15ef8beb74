/*
 * Runs the character customization screen. Init hands the shared GameData to the buttons and the
 * four category views and subscribes to their events, so it has to run before Show. Show picks the
 * top-level category from the highlighted item, presses the matching radio button, tweens the
 * panels in and opens that category's view. Switching categories always hides the view recorded in
 * _currentCategory before another one is shown. Fullscreen mode, entered from the toggle or around
 * a screenshot, hides the panels and scroll content, listens for Escape to leave, and reports its
 * state through OnGoToFullscreen. Item and set changes are passed outward and refresh the save
 * button.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CustomizeUI : CanvasUI
{

    /// <summary>
    /// Deactivated whenever the panels are cleared away for fullscreen, a screenshot or the premium
    /// popup, and reactivated when they return.
    /// </summary>
    [SerializeField]
    private Transform _scrollContent;

    [Header("Menu tweeners")]
    [SerializeField]
    private MenuTweener _leftPanelTweener;
    [SerializeField]
    private MenuTweener _rightPanelTweener;
    /// <summary>
    /// Bottom-row buttons. ShowBottomButtons, HideBottomButtons, HideAllUI and ShowAllUI always
    /// tween them together.
    /// </summary>
    [SerializeField]
    private List<MenuTweener> _buttonTweeners;

    [Header("Views")]
    [SerializeField]
    private ItemCategoryView _helmetCategoryView;
    [SerializeField]
    private ItemCategoryView _faceCategoryView;
    /// <summary>
    /// Its updates go to HandleFullSetChanged rather than HandleItemChanged, and it is the only
    /// view that can open the premium popup.
    /// </summary>
    [SerializeField]
    private SetsCatecoryView _setCategoryView;
    [SerializeField]
    private GiftCategoryView _giftCategoryView;
    [SerializeField]
    private ColorPickerView _colorPickerView;

    [Header("Right panel buttons")]
    [SerializeField]
    private RadioButtonGroup _categoryRadioButtonGroup;
    [SerializeField]
    private Button _playButton;
    /// <summary>
    /// Badge that UpdateGiftButton shows only while unopened gifts exist. It is refreshed on each
    /// Show.
    /// </summary>
    [SerializeField]
    private GameObject _giftAmountGO;
    [SerializeField]
    private Text _giftAmountText;

    [Header("Buttons")]
    [SerializeField]
    private IconToggleButton _fullscreenIconToggleButton;
    [SerializeField]
    private PhotoButton _photoButton;
    [SerializeField]
    private RandomSetButton _randomButton;
    [SerializeField]
    private SaveSetButton _saveButton;
    [SerializeField]
    private RateButton _rateButton;

    [Header("Misc.")]
    [SerializeField]
    private Image _shareCameraFlash;

    public Action OnBackClicked;

    /// <summary>
    /// Raised from ToggleFullScreen with the new state, both on entering and on leaving fullscreen.
    /// </summary>
    public Action<bool> OnGoToFullscreen;

    /// <summary>
    /// OnItemChanged comes from the helmet and face views. OnFullSetChanged comes from the set view
    /// and the random button.
    /// </summary>
    public Action OnItemChanged;
    public Action OnFullSetChanged;

    /// <summary>
    /// Raised when the gift view's open button is pressed. The screen hides itself right
    /// afterwards.
    /// </summary>
    public Action OnOpenGift;

    public Action OnPlayButtonClicked;

    /// <summary>
    /// Values double as radio button indices. Show and HandleSavedSet cast them to int, and
    /// HandleCategorySelected casts the index back, so this order must match the buttons in
    /// _categoryRadioButtonGroup.
    /// </summary>
    private enum Category { Helmet, Face, Set, Gift }
    /// <summary>
    /// Kept across Hide and Show, so reopening returns to the last category unless a highlighted
    /// item overrides it.
    /// </summary>
    private Category _currentCategory = Category.Helmet;

    GameData _gameData;
    /// <summary>
    /// Set by ToggleFullScreen and reset to false by Show. While it is true, HandleSavedSet ignores
    /// saves.
    /// </summary>
    bool _isFullscreen;


    IAPShopUI _premiumPopupUI;

    SelletecAnalytics _analytics;

    /// <summary>
    /// Every category view is hidden here, so after Init only the view that Show picks becomes
    /// visible. Buttons are initialized before SetupButtonHandlers subscribes to their events.
    /// </summary>
    internal void Init(GameData pGameData, SelletecAnalytics pAnalytics, SelletecRateManager pSelletecRateMan)
    {
        // Found by searching the loaded scene rather than through a serialized field. The premium
        // handlers use it directly.
        _premiumPopupUI = FindObjectOfType<IAPShopUI>();

        _gameData = pGameData;

        _randomButton.Init(_gameData);
        _saveButton.Init(_gameData);

        _analytics = pAnalytics;

        _photoButton.Init(_gameData, _shareCameraFlash, _analytics);

        _rateButton.Init(pSelletecRateMan);

        SetupButtonHandlers();

        _helmetCategoryView.Init(_gameData);
        _helmetCategoryView.OnCharacterUpdated += HandleItemChanged;
        _helmetCategoryView.Hide();

        _faceCategoryView.Init(_gameData);
        _faceCategoryView.OnCharacterUpdated += HandleItemChanged;
        _faceCategoryView.Hide();

        _setCategoryView.Init(_gameData);
        _setCategoryView.OnCharacterUpdated += HandleFullSetChanged;
        _setCategoryView.Hide();
        _setCategoryView.OnPremiumClicked += HandlePremiumButtonClicked;

        _giftCategoryView.Init(_gameData);
        _giftCategoryView.Hide();
        _giftCategoryView.OnOpenGift += HandleOpenGift;

        _colorPickerView.Init(_gameData);

        _playButton.onClick.AddListener(HandlePlayButtonClicked);
    }

    /// <summary>
    /// Subscribes before showing the popup so its closing is caught. HideAllUI moves the panels
    /// away but leaves the set view alive underneath.
    /// </summary>
    private void HandlePremiumButtonClicked()
    {
        _premiumPopupUI.OnClosed += HandlePremiumPopupClosed;
        _premiumPopupUI.Show();
        HideAllUI();

    }

    /// <summary>
    /// Unsubscribing first means each popup opening leaves no handler behind, so repeated openings
    /// don't stack calls. The set view is shown again before the panels return.
    /// </summary>
    private void HandlePremiumPopupClosed()
    {
        _premiumPopupUI.OnClosed -= HandlePremiumPopupClosed;

        Debug.Log("Premium Closed");
        _setCategoryView.Show();

        ShowAllUI();
    }


    private void HandlePlayButtonClicked()
    {
        if (OnPlayButtonClicked != null)
        {
            OnPlayButtonClicked();
        }
    }

    /// <summary>
    /// Hide runs after the listeners, tearing down the gift view through HideCurrentCategory and
    /// tweening the panels out.
    /// </summary>
    private void HandleOpenGift()
    {
        OnOpenGift();
        Hide();
    }

    /// <summary>
    /// Maps the item's type to a top-level category and tells that view which sub-tab to open. For
    /// example, a Nose item selects Category.Face and the face view's Nose tab. Any other type
    /// leaves _currentCategory unchanged.
    /// </summary>
    private void SetCategoryFromItem(CharacterCustomizationItem pItem)
    {
        switch (pItem.Type)
        {
            case CustomizationType.Helmet:
                _currentCategory = Category.Helmet;
                _helmetCategoryView.SetSubCategory(pItem.Type);
                break;
            case CustomizationType.HelmetAttachment:
                _currentCategory = Category.Helmet;
                _helmetCategoryView.SetSubCategory(pItem.Type);
                break;
            case CustomizationType.Eyes:
                _currentCategory = Category.Face;
                _faceCategoryView.SetSubCategory(pItem.Type);
                break;
            case CustomizationType.Nose:
                _currentCategory = Category.Face;
                _faceCategoryView.SetSubCategory(pItem.Type);
                break;
            case CustomizationType.Mouth:
                _currentCategory = Category.Face;
                _faceCategoryView.SetSubCategory(pItem.Type);
                break;

            default:
                break;
        }
    }

    private void HandleFullSetChanged()
    {
        if (OnFullSetChanged != null)
        {
            OnFullSetChanged();
        }

        // The save button is refreshed after every change so it reflects the edited set.
        _saveButton.UpdateButton();
    }

    private void HandleItemChanged()
    {
        if (OnItemChanged != null)
        {
            OnItemChanged();
        }

        _saveButton.UpdateButton();
    }

    /// <summary>
    /// The order matters here. The category is taken from the highlighted item first, then the
    /// radio button is pressed, and only then does ShowCategory open the view. base.Show runs last,
    /// after the panels have started tweening in.
    /// </summary>
    public override void Show()
    {
        UpdateGiftButton();
        CharacterCustomizationItem currentlySelectedItem = _gameData.AssetsData.GetHighlightedItem();
        if (currentlySelectedItem != null)
        {
            SetCategoryFromItem(currentlySelectedItem);
        }

        _categoryRadioButtonGroup.SetButtonPressed((int)_currentCategory);

        _isFullscreen = false;

        _rightPanelTweener.TweenIn();
        ShowBottomButtons();
        _saveButton.UpdateButton();

        ShowCategory(_currentCategory);

        _scrollContent.gameObject.SetActive(true);

        // Puts the toggle into the non-fullscreen state set just above, as ToggleFullScreen does
        // on exit.
        _fullscreenIconToggleButton.SetEnabled(false);
        _photoButton.ToggleText(_isFullscreen);

        _rateButton.UpdateButton();

        base.Show();
    }

    /// <summary>
    /// Shows the unopened count on the badge. For example, 3 unopened gifts give a visible badge
    /// reading "3", and none hides it and resets the text to "0".
    /// </summary>
    private void UpdateGiftButton()
    {
        if (_gameData.GiftData.GetAllUnopenedGifts().Count > 0)
        {
            _giftAmountGO.SetActive(true);
            _giftAmountText.text = _gameData.GiftData.GetAllUnopenedGifts().Count.ToString();
        }
        else
        {
            _giftAmountGO.SetActive(false);
            _giftAmountText.text = "0";
        }
    }

    /// <summary>
    /// The current category view is torn down first so its entries are released. The left panel
    /// snaps out at once while the right panel and bottom buttons tween.
    /// </summary>
    public override void Hide()
    {
        HideCurrentCategory();
        _rightPanelTweener.TweenOut();
        _leftPanelTweener.SnapOut();
        HideBottomButtons();

        base.Hide();
    }

    private void ShowBottomButtons()
    {
        foreach (MenuTweener b in _buttonTweeners)
        {
            b.TweenIn();
        }
    }

    private void HideBottomButtons()
    {
        foreach (MenuTweener b in _buttonTweeners)
        {
            b.TweenOut();
        }
    }

    void SetupButtonHandlers()
    {
        _fullscreenIconToggleButton.OnClick += HandleFullscreenButtonClicked;
        _categoryRadioButtonGroup.OnSelectedButton += HandleCategorySelected;
        _randomButton.OnRandomizedSet += HandleRandomizedSet;
        _saveButton.OnClick += HandleSavedSet;
        _photoButton.OnBeforeScreenshot += HandleBeforeScreenshot;
        _photoButton.OnAfterScreenshot += HandleAfterScreenshot;
    }

    /// <summary>
    /// A random set changes several parts at once, so both item views re-mark their selections
    /// through UpdateView without rebuilding their lists.
    /// </summary>
    private void HandleRandomizedSet()
    {
        if (OnFullSetChanged != null)
        {
            OnFullSetChanged();
        }

        _helmetCategoryView.UpdateView();
        _faceCategoryView.UpdateView();
        _saveButton.UpdateButton();
    }

    /// <summary>
    /// In fullscreen the save is ignored. Otherwise, if another category is open, the set tab's
    /// button is pressed and HandleCategorySelected is called, which hides the old view and shows
    /// the set view. If the set tab is already open, its sets are reloaded. Either way the newest
    /// save is then highlighted.
    /// </summary>
    private void HandleSavedSet()
    {
        if (_isFullscreen)
        {
            return;
        }

        if (_currentCategory != Category.Set)
        {
            _categoryRadioButtonGroup.SetButtonPressed((int)Category.Set);
            HandleCategorySelected((int)Category.Set);
        }
        else
        {
            _setCategoryView.UpdateSets();
        }

        _setCategoryView.HighlightLatestSave();
    }

    /// <summary>
    /// Panels and buttons are moved away and fullscreen is entered, so OnGoToFullscreen(true) fires
    /// before the capture. HandleAfterScreenshot reverses both steps.
    /// </summary>
    private void HandleBeforeScreenshot()
    {
        HideAllUI();
        HandleFullscreenButtonClicked(true);
    }

    private void HandleAfterScreenshot()
    {
        ShowAllUI();
        HandleFullscreenButtonClicked(false);
    }

    /// <summary>
    /// The index from the radio group is cast straight to Category. The hide step must run first,
    /// while _currentCategory still names the old view, because ShowCategory overwrites it.
    /// </summary>
    private void HandleCategorySelected(int pCategoryIndex)
    {
        Category category = (Category)pCategoryIndex;

        HideCurrentCategory();

        ShowCategory(category);
    }

    /// <summary>
    /// The left panel is snapped out and then tweened in, so each switch replays its entrance from
    /// hidden. An index outside the enum still updates _currentCategory but shows no view.
    /// </summary>
    private void ShowCategory(Category pCategory)
    {
        _currentCategory = pCategory;

        _leftPanelTweener.SnapOut();

        switch (pCategory)
        {
            case Category.Helmet:
                _helmetCategoryView.Show();
                break;
            case Category.Face:
                _faceCategoryView.Show();
                break;
            case Category.Set:
                _setCategoryView.Show();
                break;
            case Category.Gift:
                _giftCategoryView.Show();
                break;
            default:
                break;
        }

        _leftPanelTweener.TweenIn();
    }

    private void HideCurrentCategory()
    {
        switch (_currentCategory)
        {
            case Category.Helmet:
                _helmetCategoryView.Hide();
                break;
            case Category.Face:
                _faceCategoryView.Hide();
                break;
            case Category.Set:
                _setCategoryView.Hide();
                break;
            case Category.Gift:
                _giftCategoryView.Hide();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Unlike Hide, this only moves panels, buttons and scroll content and leaves the current
    /// category view open, so ShowAllUI can bring everything back unchanged.
    /// </summary>
    public void HideAllUI()
    {
        _scrollContent.gameObject.SetActive(false);

        _leftPanelTweener.TweenOut();
        _rightPanelTweener.TweenOut();

        foreach (MenuTweener b in _buttonTweeners)
        {
            b.TweenOut();
        }
    }

    private void ShowAllUI()
    {
        _scrollContent.gameObject.SetActive(true);

        _leftPanelTweener.TweenIn();
        _rightPanelTweener.TweenIn();

        foreach (MenuTweener b in _buttonTweeners)
        {
            b.TweenIn();
        }
    }


    private void HandleFullscreenButtonClicked(bool pIsEnabled)
    {
        ToggleFullScreen(pIsEnabled);
    }

    /// <summary>
    /// Removing the Escape handler before adding it keeps a single subscription even if fullscreen
    /// is entered twice. On exit it is removed, so Escape no longer reaches this screen once the
    /// panels are back.
    /// </summary>
    private void ToggleFullScreen(bool pIsEnabled)
    {
        _isFullscreen = pIsEnabled;

        if (_isFullscreen)
        {
            // Entering fullscreen
            ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
            ApplicationEvents.instance.OnEscapePressed += HandleEscapePressed;
            _scrollContent.gameObject.SetActive(false);
            _leftPanelTweener.TweenOut();
            _rightPanelTweener.TweenOut();
        }
        else
        {
            // Exiting fullscreen
            ApplicationEvents.instance.OnEscapePressed -= HandleEscapePressed;
            _scrollContent.gameObject.SetActive(true);
            _leftPanelTweener.TweenIn();
            _rightPanelTweener.TweenIn();
            _fullscreenIconToggleButton.SetEnabled(false);
        }

        _photoButton.ToggleText(_isFullscreen);

        if (OnGoToFullscreen != null)
        {
            OnGoToFullscreen(_isFullscreen);
        }
    }

    /// <summary>
    /// Subscribed only while fullscreen, so Escape can do nothing here except leave fullscreen.
    /// </summary>
    void HandleEscapePressed()
    {
        ToggleFullScreen(false);
    }

    void HandleCloseButtonClicked()
    {
        if (OnBackClicked != null)
        {
            OnBackClicked();
        }
    }
}
