/*
 * Exposes the character's visual and rotator and starts the Animator's RandomSet scale-up
 * animation.
 */
using UnityEngine;

public class SelletecCustomization : MonoBehaviour
{
	[SerializeField]
	SelletecVisual _visual;
	[SerializeField]
	SelletecRotator _rotator;
	[SerializeField]
	Animator _animator;

	public SelletecVisual Visual
	{
		get
		{
			return _visual;
		}
	}
	public SelletecRotator Rotator
	{
		get
		{
			return _rotator;
		}
	}

    internal void ShowScaleUpAnimation()
    {
        // Cancels any LeanTween running on this object before the animation trigger is set.
        LeanTween.cancel(gameObject);
        _animator.SetTrigger("RandomSet");
    }
}
