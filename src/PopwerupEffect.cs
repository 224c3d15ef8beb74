/*
 * Each time it is enabled, this zeroes its own local position and scale, then tweens the target
 * object upward and to full size over 0.4 seconds.
 */
using UnityEngine;

public class PopwerupEffect : MonoBehaviour
{
    [SerializeField]
    private GameObject _objectToAnimate = null;

    [SerializeField]
    private float _yDestination = 5f;

    private void OnEnable()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.zero;
        // Position was just zeroed, so this is (0, _yDestination, 0), e.g. (0, 5, 0) by default.
        Vector3 targetPosition = transform.localPosition + Vector3.up * _yDestination;

        LeanTween.moveLocal(_objectToAnimate, targetPosition, 0.4f).setEaseOutBack();
        LeanTween.scale(_objectToAnimate, Vector3.one, 0.4f);
    }
}
