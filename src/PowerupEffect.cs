/*
 * Plays a powerup's visual. On each enable it zeroes its own local position and scale, then tweens
 * the assigned object over 0.4 seconds to a point _yDestination units up while scaling it to one.
 * DestroyEffect stops the particles and destroys the object after _destroyDelay seconds.
 */
using UnityEngine;

public class PowerupEffect : MonoBehaviour
{
    [SerializeField] private GameObject _objectToAnimate;
    [SerializeField] private float _yDestination = 5f;
    [SerializeField] private float _destroyDelay;
    [SerializeField] private ParticleSystem _particles;

    private void OnEnable()
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.zero;
        Vector3 target = transform.localPosition + Vector3.up * _yDestination;
        if (_objectToAnimate != null)
        {
            LeanTween.moveLocal(_objectToAnimate, target, 0.4f).setEaseOutBack();
            LeanTween.scale(_objectToAnimate, Vector3.one, 0.4f);
        }
    }

    public void DestroyEffect()
    {
        if (_particles != null)
        {
            _particles.Stop();
        }
        Destroy(gameObject, _destroyDelay);
    }
}
