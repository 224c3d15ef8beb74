/*
 * Animates the gold bar on the game-over screen: the fill image slides sideways, and its x
 * position maps the saved gold amount against the price of the current gold level. ShowWithData
 * snaps the bar to the saved amount and works out how much of the bank can be withdrawn toward the
 * price. After the panel tweens in and _animationDelay passes, the bar moves to the new amount,
 * reports the duration through OnCountdown and shakes its background while the move runs. A bar
 * filled exactly to the price enables the loot button, and a click fires OnLootbuttonClicked and
 * empties the bar.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class GoldbarPanel : MonoBehaviour 
{
    [Header("Loot available")]
    [SerializeField]
    private GameObject _lootAvailableContainer;

    [SerializeField]
    private Image _goldbarImage;

    [SerializeField]
    private float _maxMoveDuration;

    [SerializeField]
    private MenuTweener _menuTweener;

    [SerializeField]
    private GoldbarLootConfig _goldbarLootConfig;

    [SerializeField]
    private LootboxButton _lootButton;

    [SerializeField]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private GameObject _goldBarBackground;

    [Header("No loot")]
    [SerializeField]
    private GameObject _noLootContainer;

    [SerializeField]
    private UITextTypeWriter _noLootTypeWriter;

    [Header("Gold Bar Audio Loop")]
    [SoundGroupAttribute]
    public string _goldBarLoop;

    public Action<float> OnCountdown;
    public Action OnComplete;
    public Action OnLootbuttonClicked;
    
    [SerializeField]
    private LeanTweenType _easeType = LeanTweenType.linear;

    [SerializeField]
    private float _animationDelay = 0.5f;

    /// <summary>
    /// -1 marks these values as unset; ClearAndHide restores them.
    /// </summary>
    private int _currentPrice = -1;
    private int _currentBankAmount = -1;
    private int _currentGoldbarAmount = -1;
    private int _updatedGoldbarAmount = -1;
    /// <summary>
    /// True when the withdrawal fills the bar exactly to the price; it decides whether the loot
    /// button is enabled.
    /// </summary>
    private bool _barFull;
    private Vector2 _shake;

    private void Start()
    {
        _lootButton.OnClick += HandleLootClick;
    }

    private void Update()
    {
        // While any LeanTween runs on the fill rect, the background jitters vertically by a random
        // -5 to 5 each frame and keeps its x.
        if(LeanTween.isTweening(_goldbarImage.rectTransform))
        {
            ShakeBar();
        }
    }

    private void ShakeBar()
    {
        _shake = new Vector2(_goldBarBackground.transform.localPosition.x, UnityEngine.Random.Range(-5f, 5f));
        _goldBarBackground.transform.localPosition = _shake;
    }

    private void HandleLootClick(bool pButtonEnabled)
    {
        // Clicks are ignored while the button is disabled.
        if(!pButtonEnabled)
        {
            return;
        }

        if(OnLootbuttonClicked != null)
        {
            OnLootbuttonClicked();
        }
        _lootButton.SetEnabled(false);
        // Zero over any positive total maps to an empty bar, so this snaps the fill fully left.
        SnapTo(0, 100);
    }

    public void SetGoldData(int pCurrentGoldbarAmount, int pCurrentBankAmount, int pCurrentGoldLevel, bool pLootAvailable)
    {
        if(pLootAvailable)
        {
            ShowWithData(pCurrentGoldbarAmount, pCurrentBankAmount, pCurrentGoldLevel);
        } else {
            SetNoLootView();
        }
    }

    private void ShowWithData(int pCurrentGoldbarAmount, int pCurrentBankAmount, int pCurrentGoldLevel)
    {
        _lootAvailableContainer.SetActive(true);
        _lootButton.SetEnabled(false);
        _currentPrice = _goldbarLootConfig.GetPrice(pCurrentGoldLevel);
        SnapTo(pCurrentGoldbarAmount, _currentPrice);

        _currentBankAmount = pCurrentBankAmount;
        _currentGoldbarAmount = pCurrentGoldbarAmount;
        // With a price of 100, a bar at 40 and a bank of 80, the withdrawal is min(60, 80) = 60,
        // so the bar reaches 100 and is full. With a bank of 30 it reaches only 70.
        int withdrawAmount = GetWithdrawAmount(_currentPrice, _currentBankAmount, _currentGoldbarAmount);
        _updatedGoldbarAmount = _currentGoldbarAmount + withdrawAmount;
        _barFull = _updatedGoldbarAmount == _currentPrice;
        // The fill animation starts only after the panel's tween-in has completed.
        _menuTweener.TweenIn(HandleTweenNewDataComplete);
    }

    private void HandleTweenNewDataComplete()
    {
        StartCoroutine(AnimateTo(_currentGoldbarAmount, _updatedGoldbarAmount, _currentPrice));
    }

    private void SetNoLootView()
    {
        _noLootContainer.SetActive(true);
        _noLootTypeWriter.TypeText(I2.Loc.ScriptLocalization.Get("gameover.noloot"));
        _menuTweener.TweenIn();
    }

    public void ShowWithExistingData()
    {
        _menuTweener.TweenIn();
    }

    internal void TweenOut()
    {
        // Cuts any running fill short: it cancels the move, stops the loop sound and snaps to the
        // final amount. The loot button still reflects whether the bar is full.
        _lootButton.SetEnabled(_barFull);
        MasterAudio.StopAllOfSound(_goldBarLoop);
        LeanTween.cancel(_goldbarImage.rectTransform);
        SnapTo(_updatedGoldbarAmount, _currentPrice);
        _menuTweener.TweenOut();
    }

    private void SnapTo(int pCurrent, int pTotal)
    {
        _goldbarImage.rectTransform.anchoredPosition = GetGoldPosition(pCurrent, pTotal);
    }

    internal void ClearAndHide()
    {
        _currentPrice = -1;
        _currentBankAmount = -1;
        _currentGoldbarAmount = -1;
        _updatedGoldbarAmount = -1;
        _barFull = false;
        _menuTweener.SnapOut();
        _lootAvailableContainer.SetActive(false);
        _noLootContainer.SetActive(false);
        MasterAudio.StopAllOfSound(_goldBarLoop);
    }

    private IEnumerator AnimateTo(int pCurrent, int pTo, int pTotal)
    {
        // Duration scales with the share of the bar moved. Moving from 40 to 100 of 100 with a
        // _maxMoveDuration of 2 takes 1.2 s, and a full sweep takes the whole _maxMoveDuration.
        float duration = (float)(pTo - pCurrent) / (float)pTotal * _maxMoveDuration;
        Vector2 pos = GetGoldPosition(pTo, pTotal);

        yield return new WaitForSeconds(_animationDelay);

        if(OnCountdown != null)
        {
            OnCountdown(duration);
        }

        LeanTween.move(_goldbarImage.rectTransform, pos, duration).setEase(_easeType).setOnComplete(HandleAnimationComplete);
        MasterAudio.PlaySound(_goldBarLoop);
    }

    private void HandleAnimationComplete()
    {
        UpdateLootButton();
        _particleSystem.Play();
        MasterAudio.StopAllOfSound(_goldBarLoop);
    }

    private void UpdateLootButton()
    {
        _lootButton.SetEnabled(_barFull);
    }

    /// <summary>
    /// Shifts the fill left by the unfilled share of its width. A width of 300 at 40 of 100 gives x
    /// = -180, full gives 0 and empty gives -300; y is kept from the current local position.
    /// </summary>
    private Vector2 GetGoldPosition(int pCurrent, int pTotal)
    {
        float rectWidth = _goldbarImage.rectTransform.sizeDelta.x;
        float percentageFull = (float)pCurrent/(float)pTotal;
        float increment = rectWidth - rectWidth * percentageFull;
        return new Vector2(-increment, _goldbarImage.transform.localPosition.y);
    }

    /// <summary>
    /// Withdraws what remains to reach the price, capped by the bank. With a price of 100, loot of
    /// 90 and a bank of 50, the result is 10.
    /// </summary>
    public static int GetWithdrawAmount(int pTotalPrice, int pCurrentBankAmount, int pCurrentLootAmount)
    {
        int tokensLeftToPay = pTotalPrice - pCurrentLootAmount;
        return Mathf.Min(tokensLeftToPay, pCurrentBankAmount);
    }

}
