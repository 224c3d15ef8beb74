/*
 * Drives the boss overlay. Init registers with the level manager, and each loaded level's boss
 * events are subscribed, then removed on unload. Boss init shows the canvas and boss start fades
 * in a dark vignette. Failure or completion fades it out. On completion a coroutine later pops in
 * the unlocked item's sprite, background and burst with tweens and a sound, shrinks them again and
 * hides the canvas.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class BossUI : CanvasUI {
    [SerializeField]
    private Image _vignetteImage;

    [Header("Award item objects")] 
    [SerializeField]
    private GameObject _awardItemContainer;

    [SerializeField] private Image _awardBossItem;
    
    [SerializeField]
    private GameObject _awardBackground;
    [SerializeField]
    private GameObject _awardBurst;
    
    [SoundGroup] public string _unlockSound;

    [Header("Award item settings")] 
    [SerializeField]
    private float _helmetTweenTime = 1f;
    [SerializeField] private LeanTweenType _helmetTweenType = LeanTweenType.easeOutBack;
    
    [SerializeField]
    private float _backgroundDelay;
    [SerializeField]
    private float _backgroundTweenTime = 1f;
    [SerializeField] private LeanTweenType _backgroundTweenType = LeanTweenType.easeOutBack;
    
    [SerializeField]
    private float _burstDelay;
    
    [SerializeField]
    private float _burstTweenTime =1f;
    [SerializeField] private LeanTweenType _burstTweenType = LeanTweenType.easeOutBack;

    private LevelManager _levelManager;
    private GameLoopManager _loopMan;
    private Level _currentLevel;
    
    public void Init(LevelManager pLevelManager) {
        _awardItemContainer.SetActive(false);
        _vignetteImage.gameObject.SetActive(false);
        
        _levelManager = pLevelManager;
        _levelManager.OnLevelLoaded += HandleLevelLoaded;
        _levelManager.OnLevelUnloaded += HandleLevelUnloaded;
        
        // Starts the vignette transparent, so ShowVignette fades it in from zero rather than from
        // its authored alpha.
        LeanTween.alpha(_vignetteImage.rectTransform, 0, 0.1f);
    }

    private void HandleLevelUnloaded(Level obj) {
        // Relies on HandleLevelLoaded having already set _currentLevel to the level being
        // unloaded.
        _currentLevel.OnBossInit -= HandleBossInit;
        _currentLevel.OnBossComplete -= HandleBossComplete;
        _currentLevel.OnBossStarted -= HandleBossStarted;
        _currentLevel.OnLevelFailed -= HandleLevelFailed;
    }

    private void HandleLevelLoaded(Level pLevel) {
        _currentLevel = pLevel;
        _currentLevel.OnBossInit += HandleBossInit;
        _currentLevel.OnBossStarted += HandleBossStarted;
        _currentLevel.OnBossComplete += HandleBossComplete;
        _currentLevel.OnLevelFailed += HandleLevelFailed;
    }

    private void HandleLevelFailed(Level obj) {
        HideVignette();
    }

    private void HandleBossStarted(BossConfig obj, BossMain pBossMain) {
        ShowVignette();
    }

    private void HandleBossInit(BossConfig pBossConfig) {
        Show();
    }

    private void HandleBossComplete(BossConfig pBossConfig) {
        StartCoroutine(ShowBossItem(pBossConfig.UnlockItemSprite));
        HideVignette();
    }

    private void ShowVignette() {
        _vignetteImage.gameObject.SetActive(true);
        LeanTween.alpha(_vignetteImage.rectTransform, 0.6f, 2);
    }

    private void HideVignette() {
        // The image is switched off only after the 2-second fade to zero ends, so it stays visible
        // while it fades.
        LeanTween.alpha(_vignetteImage.rectTransform, 0, 2).setOnComplete(HandleVignetteFadeOutComplete);
    }

    private void HandleVignetteFadeOutComplete() {
        _vignetteImage.gameObject.SetActive(false);
    }

    private IEnumerator ShowBossItem(Sprite pHelmet) {
        
        // The realtime wait ignores Time.timeScale, unlike the later WaitForSeconds steps, so this
        // 7-second delay passes even while game time is slowed or stopped.
        yield return new WaitForSecondsRealtime(7);
        
        _awardBossItem.sprite = pHelmet;
        
        _awardItemContainer.SetActive(true);
        
        // All three pieces start at zero scale so each tween grows from nothing; the background
        // and burst stay invisible until their delays pass.
        _awardBossItem.transform.localScale = Vector3.zero;
        _awardBurst.transform.localScale = Vector3.zero;
        _awardBackground.transform.localScale = Vector3.zero;

        LeanTween.scale(_awardBossItem.rectTransform, Vector3.one, _helmetTweenTime).setEase(_helmetTweenType);
        MasterAudio.PlaySound(_unlockSound);
        
        // The delays are scaled-time offsets from the previous step, so the burst begins
        // _backgroundDelay plus _burstDelay after the item tween starts.
        yield return new WaitForSeconds(_backgroundDelay);

        LeanTween.scale(_awardBackground, Vector3.one, _backgroundTweenTime).setEase(_backgroundTweenType);
        
        yield return new WaitForSeconds(_burstDelay);

        LeanTween.scale(_awardBurst.gameObject, Vector3.one, _burstTweenTime).setEase(_burstTweenType);

        // After a 3-second hold, all three shrink over 0.1 s; the 0.3 s wait outlasts that before
        // the container is switched off and the canvas hidden.
        yield return new WaitForSeconds(3);

        LeanTween.scale(_awardBossItem.gameObject, Vector3.zero, 0.1f);
        LeanTween.scale(_awardBackground.gameObject, Vector3.zero, 0.1f);
        LeanTween.scale(_awardBurst.gameObject, Vector3.zero, 0.1f);

        yield return new WaitForSeconds(0.3f);
        _awardItemContainer.SetActive(false);
        
        Hide();
    }
}
