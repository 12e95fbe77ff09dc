/*
 * Shows a function's icon with a counter badge and a bouncy scale-in, then hides it by playing a
 * fire animation. After that clip's length it disables the canvas. ShowIcon turns the fire
 * animator off and HideIcon turns it back on, so the two calls switch between the icon state and
 * the burning state.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FunctionIconUI : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI _counterText;
    [SerializeField] Image _counterBg;
    [SerializeField] Image _icon;
    [SerializeField] Animator _fireAnimator;

    [SerializeField] AnimationExtension _animation;

    private Canvas _canvas;

    void Awake()
    {
        _canvas = GetComponent<Canvas>();
    }

    public void ShowIcon(FunctionType function, int counter)
    {
        _fireAnimator.GetComponent<Image>().enabled = false;
        _fireAnimator.enabled = false;

        // A counter of zero or below hides both the badge and the number, while the text is still
        // updated.
        _counterBg.enabled = counter > 0;
        _counterText.enabled = counter > 0;
        _counterText.SetText(counter.ToString());
        _canvas.enabled = true;

        _animation.PlayBouncyOn(Vector3.zero, Vector3.one, 0.3f, 1.2f);
        _icon.overrideSprite = PrefabManager.GetFunctionSprtie(function);
    }

    public void SetFunctionCounter(int counter)
    {
        _counterBg.enabled = counter > 0;
        _counterText.enabled = counter > 0;
        _counterText.SetText(counter.ToString());
    }

    public void HideIcon()
    {
        _fireAnimator.GetComponent<Image>().enabled = true;
        _fireAnimator.enabled = true;

        StartCoroutine(HideCoroutine());
    }

    IEnumerator HideCoroutine()
    {
        // Reads the length of the current state on layer 0 right after the animator is enabled, so
        // the canvas disappears once one play of that clip has finished.
        yield return new WaitForSeconds(_fireAnimator.GetCurrentAnimatorStateInfo(0).length * 1);

        _fireAnimator.GetComponent<Image>().enabled = false;
        _fireAnimator.enabled = false;
        _canvas.enabled = false;
    }
}
