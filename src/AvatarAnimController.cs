/*
 * Drives the Animator by setting triggers named after enum values. It fires a trigger once, or
 * keeps firing it from a coroutine that waits for the current layer-0 state's length plus a random
 * 0.3–1.5 s pause. Starting an animation, stopping, or disabling the object cancels any running
 * loop and rebinds the animator.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AvatarAnimController : MonoBehaviour
{
    public enum Animations { Jump, Roll, Blink, Idle, Sleep, Sad, Count, Random }

    private Animator _animator;
    private Coroutine _animationCoroutine;
    /// <summary>
    /// Pool used when looping Random, so Sleep, Sad and Count are never picked there.
    /// </summary>
    private Animations[] _commonAnim = new Animations[] { Animations.Jump, Animations.Roll, Animations.Blink, Animations.Idle };

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void PlayAnimation(Animations animation, bool loop)
    {
        StopAnimations();
        if (loop)
        {
            // If the object is inactive, no loop is started and the call does nothing beyond the
            // reset above.
            if (gameObject.activeSelf)
                _animationCoroutine = StartCoroutine(AnimationLoopCoroutine(animation));
        }
        else
        {
            _animator.SetTrigger(animation.ToString());
        }
    }

    private void OnDisable() {
        StopAnimations();
    }

    public void StopAnimations()
    {
        if (_animationCoroutine != null)
            StopCoroutine(_animationCoroutine);

        _animator.StopPlayback();
        // Rebind resets the animator to its default state, so a new trigger does not stack on the
        // previous animation.
        _animator.Rebind();
    }

    IEnumerator AnimationLoopCoroutine(Animations animation)
    {
        while (true)
        {
            Animations anim;
            if (animation == Animations.Random)
            {
                anim = _commonAnim[Random.Range(0, _commonAnim.Length)];
            }
            else
                anim = animation;
            _animator.SetTrigger(anim.ToString());
            // Reads the state right after the trigger is set, which may still be the state that
            // was playing before the transition.
            yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length + Random.Range(0.3f, 1.5f));
        }
    }

}
