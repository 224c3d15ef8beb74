/*
 * Plays the game-over pickup. The bear appears under the outro camera and follows the player along
 * x until the pickup delay ends. Then the player is parented to the bear's hands, stopped and
 * given a large collision scale, and the bear eases back toward the x range [_minX, _maxX].
 * Completion fires after _outroDuration, and the camera, animator flag and pickup flag are reset
 * only when the loop leaves GameOver.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

// state where bear picks up selletec and flies off-screen
public class OutroState : LoopState
{
    [SerializeField]
    GameObject _outroCamera;

    [Header("Bear")]
    [SerializeField]
    Transform _bearHandsNode;

    [SerializeField]
    Animator _bearAnimator;

    [SerializeField]
    Transform _bearPositionNode;

    [SoundGroup]
    public string _gameOverSound;

    [SoundGroup]
    public string _bearCatch;

    [SerializeField]
    Transform _theBear;

    [Header("Selletec")]
    [SerializeField]
    SelletecMain _selletecMain;

    [SerializeField]
    Transform _selletecParent;

    bool _isPlayingOutro;

    [SerializeField]
    float _outroDuration = 0.5f;

    [SerializeField]
    float _pickupDelay = 1f;

    [SerializeField]
    float _minX = 3f;

    [SerializeField]
    float _maxX = 12f;

    [SerializeField]
    float _centerLerpSpeed = 5f;

    public override void Init(GameLoopManager pLoopMan)
    {
        _loopState = GameLoopState.Outro;

        base.Init(pLoopMan);
    }

    protected override void HandleChangedState(GameLoopState pPrevState, GameLoopState pNewState)
	{
		base.HandleChangedState(pPrevState, pNewState);

        // reset outro values. keep this here so bearhand yields correct position at gameover
        if (pPrevState == GameLoopState.GameOver)
        {
            ResetOutro();
        }
	}

    void ResetOutro()
    {
        _outroCamera.SetActive(false);
        _bearAnimator.SetBool("outro", false);
        _selletecMain.SetPickedUpByBear(false);
    }

    protected override void StartState()
    {
        base.StartState();

        StartCoroutine(PlayOutro());
    }

    IEnumerator PlayOutro()
    {
		yield return new WaitForFixedUpdate();
		_outroCamera.SetActive(true);
        _theBear.gameObject.SetActive(true);
        _bearAnimator.SetBool("outro", true);
        _theBear.position = _bearPositionNode.position;
		MasterAudio.PlaySound(_bearCatch);

        // Drives Update's tracking and centering until the outro finishes.
        _isPlayingOutro = true;

        yield return new WaitForSeconds(_pickupDelay);

		MasterAudio.PlaySound(_gameOverSound);
        _selletecMain.transform.SetParentAtZero(_bearHandsNode);
        _selletecMain.SetPickedUpByBear(true);
        _selletecMain.Movement.StopMovement();
        _selletecMain.Size.UpdateCollisionScale(6f); // make collison gigantic to prevent falling thru floor when player is hit

        yield return new WaitForSeconds(_outroDuration);

        // Clearing the flag stops Update from moving the bear; it stays wherever it reached.
        _isPlayingOutro = false;

		// finished state
		if (OnStateComplete != null)
            OnStateComplete();
    }

    void Update()
    {
        // Before pickup the bear's local x copies the player's local x so the two line up when the
        // player is parented.
        if (_isPlayingOutro && !_selletecMain.IsPickedUpByBear)
        {
            // align bear with selletec
            Vector3 bearPos = new Vector3(_selletecMain.transform.localPosition.x, _theBear.localPosition.y, _theBear.localPosition.z);
            _theBear.localPosition = bearPos;
        }
        else if (_isPlayingOutro && _selletecMain.IsPickedUpByBear)
        {
            MoveTowardCenter();
        }
    }

    void MoveTowardCenter()
    {
        // Moves only outside the range, closing a fraction deltaTime times speed of the gap each
        // frame: at 60 fps and speed 5 that is about 8% per frame; inside the range the bear stays
        // put.
        if (_theBear.localPosition.x < _minX)
        {
            Vector3 targetPos = _theBear.localPosition;
            targetPos.x = _minX;
            _theBear.localPosition = Vector3.Lerp(_theBear.localPosition, targetPos, Time.deltaTime * _centerLerpSpeed);
        }
        else if (_theBear.localPosition.x > _maxX)
        {
            Vector3 targetPos = _theBear.localPosition;
            targetPos.x = _maxX;
            _theBear.localPosition = Vector3.Lerp(_theBear.localPosition, targetPos, Time.deltaTime * _centerLerpSpeed);
        }
    }
}
