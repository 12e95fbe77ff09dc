/*
 * Base class for UI screens driven by a required CanvasGroup: alpha above zero means visible, and
 * interactable plus blocksRaycasts gate input. Init must run first because it caches the
 * CanvasGroup and Animator that the other methods use. Show makes the screen visible at once and
 * enables input after the animation length. Hide blocks input at once and zeroes alpha after the
 * animation. Escape calls OnBack while the screen is visible.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public abstract class Scr : MonoBehaviour {

	protected UIMenuManager _menu;
    protected CanvasGroup _canvas;
    protected Animator _animator;

    public virtual void Init(UIMenuManager menu)
    {
        _menu = menu;
        _canvas = GetComponent<CanvasGroup>();
        _animator = GetComponent<Animator>();

        if (_canvas == null)
        {
            Debug.LogError("No canvas group attached. Please add this component to gameobject.");
        }
    }

    void Update()
    {

        // Visibility is based on alpha, so Escape still reaches OnBack during a hide animation
        // until alpha drops to zero.
        if (!IsVisible())
            return;

        if (Input.GetKeyUp(KeyCode.Escape))
        {

            OnBack();
        }
    }

    public virtual void OnBack()
    {
        AudioManager.PlaySound(Sounds.Click);
    }

    public virtual void Show()
    {
        // Cancels a pending HideCoroutine, which would otherwise zero alpha after this Show. It
        // also stops any coroutines a subclass started.
        StopAllCoroutines();
        // Alpha is set before the coroutine starts because GetAnimationLength, evaluated at the
        // coroutine's first step, returns 0 for a hidden screen.
        _canvas.alpha = 1;
        StartCoroutine(ShowCoroutine());
    }

    IEnumerator ShowCoroutine()
    {
        if (_animator)
        {
            _animator.SetTrigger("Show");
        }

        yield return new WaitForSeconds(GetAnimationLength());

        ShowCallback();
    }

    protected virtual void ShowCallback()
    {
        _canvas.interactable = true;
        _canvas.blocksRaycasts = true;
    }

    public virtual void Hide()
    {
        if (_animator)
        {
            _animator.SetTrigger("Hide");
        }

        // Stops a pending ShowCoroutine so it cannot re-enable input after the hide.
        StopAllCoroutines();
        StartCoroutine(HideCoroutine());

        _canvas.interactable = false;
        _canvas.blocksRaycasts = false;
    }

    public bool IsVisible()
    {
        if (_canvas)
            return (_canvas.alpha > 0);
        else return false;
    }

    IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(GetAnimationLength());

        HideCallback();
    }

    protected virtual void HideCallback()
    {
        _canvas.alpha = 0;
    }

    public virtual float GetAnimationLength()
    {
        // Uses the length of the state currently playing on layer 0. With no Animator, or with the
        // screen already hidden, the wait is 0 seconds.
        if (_animator != null && _canvas.alpha > 0)
        {
            return _animator.GetCurrentAnimatorStateInfo(0).length;
        }
        else return 0;
    }

    public void StopAnimation()
    {
        GetComponent<Animator>().enabled = false;
    }

    public void ResumeAnimation()
    {
        GetComponent<Animator>().enabled = true;
    }

    public void HideImmiedietly()
    {
        _canvas.alpha = 0;
        _canvas.interactable = false;
        _canvas.blocksRaycasts = false;
    }

    public void ShowImmiedietly()
    {
        _canvas.alpha = 1;
        _canvas.interactable = true;
        _canvas.blocksRaycasts = true;
    }

    public virtual bool OnlyConnected()
    {
        return false;
    }

    public virtual bool OnlyLoggedIn()
    {
        return false;
    }

    public virtual bool ShowTopPanel()
    {
        return true;
    }
}
