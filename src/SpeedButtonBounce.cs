/*
 * Makes the button pop: it jumps to _bounceScale and then eases back over 0.3 seconds to the scale
 * it had at Start.
 */
using UnityEngine;

public class SpeedButtonBounce : MonoBehaviour
{
    public GameObject button;
    public Vector3 _bounceScale;
    private Vector3 _defaultScale;
    int id;

    
    void Start()
    {
        _defaultScale = button.transform.localScale;
    }

    public void Bounce()
    {
        // Cancelling the previous tween first makes rapid presses restart the bounce instead of
        // stacking tweens.
        LeanTween.cancel(id);
        button.transform.localScale = _bounceScale;
        id = LeanTween.scale(button, _defaultScale, 0.3f).setEase(LeanTweenType.easeOutBack).id;
    }
}
