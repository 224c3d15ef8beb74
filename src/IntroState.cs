/*
 * Plays the intro before gameplay. The first entry runs the long timeline with the bear and moves
 * the player into the intro scene, and later entries run the mini timeline. An editor flag can
 * force the mini intro every time. The mini intro reports completion at once and cleans up after
 * its timeline, while the long intro reports completion _completeStateTimer seconds before its
 * cleanup.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Playables;

public class IntroState : LoopState
{
    [Header("Selletec")]
    [SerializeField]
    Transform _selletecGameplayParent;

    [SerializeField]
    SelletecMain _selletecMain;

    [SerializeField]
    Transform _theBear;

    [Header("Long intro")]
    [SerializeField]
    GameObject _longIntroContainer;

    [SerializeField]
    Transform _selletecIntroParent;

    [SerializeField]
    PlayableDirector _introTimeline;

    [SerializeField]
    Transform _bearPositionLongNode;

	[Header("Mini intro")]
	[SerializeField]
	GameObject _miniIntroContainer;

	[SerializeField]
	PlayableDirector _miniIntroTimeline;

	[SerializeField]
	Transform _bearPositionMiniNode;

    [SoundGroup]
    public string _bearStart;

    [SoundGroup]
    public string _bearLongIntro;

	bool _hasPlayedLongIntro;

    [SerializeField]
    bool _skipLongIntroInEditor = true;

    [SerializeField]
    float _restoreParentTimer = 2f;

    [SerializeField]
    float _completeStateTimer = 0.5f;

    public override void Init(GameLoopManager pLoopMan)
    {
		_hasPlayedLongIntro = false;
        _loopState = GameLoopState.Intro;
        _longIntroContainer.SetActive(false);
        _miniIntroContainer.SetActive(false);

        base.Init(pLoopMan);
    }

    protected override void StartState()
    {
        base.StartState();

        // The editor shortcut leaves _hasPlayedLongIntro false, so the long intro still counts as
        // unplayed.
        if (_skipLongIntroInEditor && Application.isEditor)
        {
            StartCoroutine(PlayMiniIntro());
            return;
        }

        if (_hasPlayedLongIntro)
            StartCoroutine(PlayMiniIntro());
        else
            StartCoroutine(PlayLongIntro());
    }

	IEnumerator PlayMiniIntro()
	{
        _theBear.gameObject.SetActive(true);
        _theBear.position = _bearPositionMiniNode.position;

        _miniIntroContainer.SetActive(true);

        _miniIntroTimeline.Play();
        MasterAudio.PlaySound(_bearStart);

        // Completion fires right after the timeline starts, so the next state begins while the
        // mini intro is still playing; the objects are hidden after the timeline's duration.
        if (OnStateComplete != null)
            OnStateComplete();

        yield return new WaitForSeconds((float)_miniIntroTimeline.duration);
		_miniIntroContainer.SetActive(false);
        _theBear.gameObject.SetActive(false);
    }

    IEnumerator PlayLongIntro()
    {
        _theBear.gameObject.SetActive(true);
        _theBear.position = _bearPositionLongNode.position;

        // Set when the long intro starts, so entering the state again takes the mini branch.
        _hasPlayedLongIntro = true;
        _longIntroContainer.SetActive(true);

        // play the timeline
        _introTimeline.Play();
		MasterAudio.PlaySound(_bearLongIntro);

		yield return new WaitForFixedUpdate();
        _selletecMain.transform.SetParentAtZero(_selletecIntroParent);

        // With a 10 s timeline, restore 2 and complete 0.5, the player returns to the gameplay
        // parent at 8 s, completion fires at 9.5 s and cleanup runs at 10 s; this split expects
        // duration, then _restoreParentTimer, then _completeStateTimer in falling order.
        yield return new WaitForSeconds((float)_introTimeline.duration - _restoreParentTimer);
        _selletecMain.transform.SetParentAtZero(_selletecGameplayParent);
        // Tweens the player's local position to its movement start position over 0.3 s after
        // reparenting.
        LeanTween.moveLocal(_selletecMain.gameObject, _selletecMain.Movement.StartPosition, 0.3f);

        yield return new WaitForSeconds(_restoreParentTimer - _completeStateTimer);

        if (OnStateComplete != null)
            OnStateComplete();

        yield return new WaitForSeconds(_completeStateTimer);

        _longIntroContainer.SetActive(false);
        _theBear.gameObject.SetActive(false);
    }
}
