/*
 * Gives a button press feedback: Awake hooks the Button's click, and each click snaps the scale to
 * one, then tweens it to 85% and back once.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatedButton : MonoBehaviour {
    private Button _button;

    [SerializeField] private LeanTweenType _tweenType = LeanTweenType.easeInBack;
    [SerializeField] private float _time = 0.1f;

    private void Awake() {
        _button = GetComponent<Button>();
        // Without a Button the listener is never added, so clicks do nothing.
        if(_button == null) {
            Debug.LogError($"No button attached to this gameobject {name}");
            return;
        }
        _button.onClick.AddListener(HandleButtonClick);
    }

    private void HandleButtonClick() {
        transform.localScale = Vector3.one;
        LeanTween.scale(gameObject, Vector3.one * 0.85f, _time).setEase(_tweenType).setLoopPingPong(1);
    }
}
