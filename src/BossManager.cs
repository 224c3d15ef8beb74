/*
 * Runs a boss encounter from spawn to death, including the camera work. Init subscribes to the
 * level manager. Each loaded level then raises boss init, start, complete and failed events, which
 * this class wires up and later removes. Boss init spawns a hidden boss and hooks its death and
 * summon events. Boss start plays a timed intro that ends in the boss's first action, summons
 * shake the gameplay camera, and death hands control back to the level before a slow-motion
 * sequence over two death cameras. _currentBoss is the state that every handler checks or clears,
 * so both death and failure unhook it before it goes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using DarkTonic.MasterAudio;
using UnityEngine;
using Random = UnityEngine.Random;

public class BossManager : MonoBehaviour
{
    [SerializeField] private CinemachineVirtualCamera _bossHeadCamera;
    [SerializeField] private CinemachineVirtualCamera _bossGameplayCamera;
    [SerializeField] private CinemachineVirtualCamera _bossDeathCamera;
    [SerializeField] private CinemachineVirtualCamera _bossDeathCamera2;

    [SerializeField] private ParticleSystem _summonParticles;
    /// <summary>
    /// These are shown only during the death sequence; Init and the end of SlowmotionRoutine
    /// deactivate their GameObjects.
    /// </summary>
    [SerializeField] private List<ParticleSystem> _bossCompleteParticles;

    private Level         _currentLevel;
    private BossMain      _currentBoss;
    private SelletecMain      _selletec;
    public  BossMain      CurrentBoss => _currentBoss;

    private void EnableParticles(bool pEnabled)
    {
        foreach (var particle in _bossCompleteParticles)
        {
            particle.gameObject.SetActive(pEnabled);
        }
    }
    internal void Init(LevelManager pLevelManager, LevelBuilder pBuilder, SelletecMain pSelletecMain)
    {
        EnableParticles(false);

        pLevelManager.OnLevelLoaded   += HandleLevelLoaded;
        pLevelManager.OnLevelUnloaded += HandleLevelUnloaded;
        _selletec                         =  pSelletecMain;
        _bossGameplayCamera.gameObject.SetActive(false);
        _bossHeadCamera.gameObject.SetActive(false);
        // The gameplay camera starts without noise; SummonNoise raises the gain to 0.05 only while
        // a summon lasts.
        _bossGameplayCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0;


        _bossDeathCamera.gameObject.SetActive(false);
        _bossDeathCamera2.gameObject.SetActive(false);
    }

     private void HandleLevelUnloaded(Level obj)
     {
	     // _currentBoss is null after HandleBossDeath, so a boss that is already dying is left to
	     // its delayed Destroy.
	     if(_currentBoss != null)
	     {
		     Destroy(_currentBoss.gameObject);
	     }
     }
     private void HandleLevelLoaded(Level pLevel)
    {
        _currentLevel                   =  pLevel;
        // Handlers are added for each loaded level and removed in HandleLevelComplete or
        // HandleLevelFailed, so a level's events reach this class only while that level is
        // current.
        _currentLevel.OnBossInit        += HandleBossInit;
        _currentLevel.OnBossStarted     += HandleBossStarted;
        _currentLevel.OnLevelComplete   += HandleLevelComplete;
        _currentLevel.OnLevelFailed     += HandleLevelFailed;
    }

    private void HandleLevelFailed(Level obj)
    {
        _summonParticles.Stop();

        _currentLevel.OnBossInit        -= HandleBossInit;
        _currentLevel.OnBossStarted     -= HandleBossStarted;
        _currentLevel.OnLevelComplete   -= HandleLevelComplete;
        _currentLevel.OnLevelFailed     -= HandleLevelFailed;

        _currentLevel                   =  null;

        if (_currentBoss != null)
        {
            // The boss is told about the Selletec death before it is unhooked, so its reaction
            // still runs while it is wired; the boss object stays until the level unloads.
            _currentBoss.HandleSelletecDeath();
            _currentBoss.OnDeath                      -= HandleBossDeath;
            _currentBoss.Summoner.OnSummonBlocks      -= HandleSummonBlocks;
            _bossGameplayCamera.gameObject.SetActive(false);
        }
    }

    private void HandleLevelComplete(Level pLevel)
    {
        _currentLevel.OnBossInit        -= HandleBossInit;
        _currentLevel.OnBossStarted     -= HandleBossStarted;
        _currentLevel.OnLevelComplete   -= HandleLevelComplete;
        _currentLevel.OnLevelFailed     -= HandleLevelFailed;

        _currentLevel                   =  null;
    }

    private void HandleBossStarted(BossConfig pBossConfig, BossMain pBossMain)
    {
        StartCoroutine(BossIntroRoutine());
    }

    /// <summary>
    /// Timeline in scaled time: the head camera comes on at 0s, the laugh plays at 1.5s, the run to
    /// the baseline and the switch to the gameplay camera happen at 3.5s, and the first action
    /// starts at 6.5s.
    /// </summary>
    private IEnumerator BossIntroRoutine()
    {
        _currentBoss.gameObject.SetActive(true);
        _bossHeadCamera.gameObject.SetActive(true);

        // All three boss cameras aim at the head now, so the death cameras need no further setup
        // when SlowmotionRoutine enables them.
        _bossHeadCamera.LookAt = _currentBoss.Body.Head.transform;
        _bossHeadCamera.Follow = _currentBoss.Body.Head.transform;
        _bossDeathCamera.LookAt = _currentBoss.Body.Head.transform;
        _bossDeathCamera.Follow = _currentBoss.Body.Head.transform;
        _bossDeathCamera2.LookAt = _currentBoss.Body.Head.transform;
        _bossDeathCamera2.Follow = _currentBoss.Body.Head.transform;

        yield return new WaitForSeconds(1.5f);

        _currentBoss.Body.Head.TriggerLaugh();
        _currentBoss.Sound.TriggerLaugh();

        yield return new WaitForSeconds(2.0f);

        // Subscribing before the move starts means the arrival is caught; HandleReachedTarget
        // removes itself, so later moves leave the run animation alone.
        _currentBoss.Movement.OnReachedTarget += HandleReachedTarget;
        _currentBoss.Movement.MoveToBaseLine();

        _currentBoss.Body.Head.SetRunAnimation(true);
        _bossHeadCamera.gameObject.SetActive(false);
        _bossGameplayCamera.gameObject.SetActive(true);

        yield return new WaitForSeconds(3.0f);

        _currentBoss.PerformAction();
    }

    private void HandleReachedTarget()
    {
        _currentBoss.Movement.OnReachedTarget -= HandleReachedTarget;
        _currentBoss.Body.Head.SetRunAnimation(false);
    }


    private void HandleBossInit(BossConfig pBossConf)
    {
        // The boss is spawned under this object and kept inactive until BossIntroRoutine shows it,
        // so it is set up and registered with the level before it appears.
        _currentBoss = Instantiate(pBossConf.BossPrefab, transform);
        _currentBoss.Init(_selletec);
        _currentBoss.gameObject.SetActive(false);
        _currentBoss.OnDeath                      += HandleBossDeath;
        _currentBoss.Summoner.OnSummonBlocks      += HandleSummonBlocks;
        _currentLevel.SetBoss(_currentBoss);
    }

    private void HandleSummonBlocks(TextAsset pBlocks, float pDuration) { StartCoroutine(SummonNoise(pDuration)); }
    /// <summary>
    /// Example: a summon lasting 2 seconds shakes the camera for 1.95 seconds, which matches the
    /// summoner's own stop 0.05 seconds before the end.
    /// </summary>
    private IEnumerator SummonNoise(float pDuration)
    {
        _summonParticles.Play();
        _bossGameplayCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0.05f;
        yield return new WaitForSeconds(pDuration - 0.05f);
        _bossGameplayCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0f;
        _summonParticles.Stop();
    }

    private void HandleBossDeath()
    {
        _summonParticles.Stop();
        _currentLevel.FinishBoss();
        _currentBoss.OnDeath                      -= HandleBossDeath;
        _currentBoss.Summoner.OnSummonBlocks      -= HandleSummonBlocks;
        // The 10-second delay keeps the body in the scene during the death sequence; clearing the
        // field at once stops the unload and fail handlers from touching it.
        Destroy(_currentBoss.gameObject, 10);
        _currentBoss                              =  null;
        StartCoroutine(SlowmotionRoutine());
    }

    /// <summary>
    /// Time runs at a tenth of normal speed here, so the later waits use real time. The second
    /// death camera holds for 5 real seconds, then time is scaled back and the particles stop.
    /// Seven more real seconds let the particles fade before they are hidden.
    /// </summary>
    private IEnumerator SlowmotionRoutine()
    {
        EnableParticles(true);
        foreach (var particleSystem in _bossCompleteParticles)
        {
            particleSystem.Play();
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Time.timeScale = 0.1f;
        _bossDeathCamera.gameObject.SetActive(true);
        _bossGameplayCamera.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        _bossDeathCamera2.gameObject.SetActive(true);
        _bossDeathCamera.gameObject.SetActive(false);
        yield return new WaitForSecondsRealtime(5);
        _bossDeathCamera2.gameObject.SetActive(false);
        ApplicationEvents.instance.ScaleTimeTo(1, 1);
        foreach (var particle in _bossCompleteParticles)
        {
            particle.Stop();
        }
        yield return new WaitForSecondsRealtime(7);
        EnableParticles(false);
    }
}
