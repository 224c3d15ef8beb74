/*
 * Drives the head's Animator through bool parameters. PerformAction cancels any running animation
 * coroutine and clears the current bool. It then plays the action's tell animation followed by its
 * action animation. Only one action bool is set at a time, because SetCurrentAnimation clears the
 * previous one first.
 */
using System.Collections;
using UnityEngine;

public class BossHeadAnimator : MonoBehaviour {

    [SerializeField] private Animator _animator;
    private string _currentAnimation;

    internal void Init(BossMovement pMovement)
    {
    }

    internal void PerformAction(BossActionConfig pAction)
    {
        // Stops every coroutine on this component, the laugh routine included.
        StopAllCoroutines();
        DisableCurrentAnimation();
        StartCoroutine(PlayAnimation(pAction));
    }

    private IEnumerator PlayAnimation(BossActionConfig pAction)
    {
        SetCurrentAnimation(pAction.TellAnimation);
        // Each wait is 0.05 s shorter than configured, e.g. a TellDuration of 0.5 switches at 0.45
        // s.
        yield return new WaitForSeconds(pAction.TellDuration - 0.05f);
        SetCurrentAnimation(pAction.ActionAnimation);
        // An action with a Duration of 0.01 or less keeps its bool set until the next
        // PerformAction.
        if (pAction.Duration > 0.01f)
        {
            yield return new WaitForSeconds(pAction.Duration-0.05f);
            DisableCurrentAnimation();
        }
    }

    private void SetCurrentAnimation(string pAnimationBool)
    {
        DisableCurrentAnimation();
        _currentAnimation = pAnimationBool;
        if (!string.IsNullOrEmpty(_currentAnimation))
        {
            _animator.SetBool(_currentAnimation, true);
        }
    }

    private void DisableCurrentAnimation()
    {
        if (!string.IsNullOrEmpty(_currentAnimation))
        {
            _animator.SetBool(_currentAnimation, false);
        }
        _currentAnimation = string.Empty;
    }

    public void HandleDeath() {
        _animator.SetBool("Dead", true);
    }

    internal void HandleSelletecCollision()
    {
        _animator.SetTrigger("Collide");
    }

    internal void TriggerLaugh()
    {
        StartCoroutine(LaughRoutine());
    }

    private IEnumerator LaughRoutine()
    {
        _animator.SetBool("Laugh", true);
        yield return new WaitForSeconds(1.6f);
        _animator.SetBool("Laugh", false);
    }

    internal void SetRunAnimation(bool pRun)
    {
        _animator.SetBool("Run", pRun);
    }
}
