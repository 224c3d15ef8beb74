/*
 * Animates a hand image that slides back and forth during the tutorial. On Show it fades in after
 * 3 seconds, and on Hide it fades out and then deactivates.
 */
using UnityEngine;

public class TutorialPointer : MonoBehaviour {
    [SerializeField] RectTransform _handImage                = null;
    public float _offset;
    public float _speed;
    Vector3 _toPosition;
    Vector3 _defaultPosition;

    /// <summary>
    /// Must run before Show; it records the world position that each Show resets the hand to.
    /// </summary>
    public void Init() {
        _defaultPosition = _handImage.transform.position;
    }

    public void Show() {
        LeanTween.cancel(_handImage.gameObject);
        gameObject.SetActive(true);
        _handImage.transform.position = _defaultPosition;
        // The ping-pong target is _offset less in local x than the reset position.
        _toPosition = _handImage.transform.localPosition;
        _toPosition.x -= _offset;
        LeanTween.alpha(_handImage, 1f, .5f).setDelay(3f);
        LeanTween.moveLocal(_handImage.gameObject, _toPosition, _speed).setLoopPingPong().setEase(LeanTweenType.easeInOutSine);
    }

    public void Hide() {
        LeanTween.alpha(_handImage, 0, .5f).setOnComplete(AlphaTweenComplete);
    }

    public void AlphaTweenComplete() {
        gameObject.SetActive(false);
    }
}
