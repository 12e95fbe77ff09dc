/*
 * Fades a full-screen CanvasGroup between transparent and opaque. Show activates the object, makes
 * it catch clicks and fades it in; Hide stops it catching clicks at once, fades it out, then
 * deactivates it. Every call stops any running fade first, so the latest call wins.
 */
using System.Collections;
using UnityEngine;

// The loading screen backdrop: fades in over the screen and out again.
[RequireComponent(typeof(CanvasGroup))]
public class BgAnimController : MonoBehaviour
{
    private CanvasGroup _canvasGroup;

    public bool IsAnimating { get; private set; }

    void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    public void Show(float overTime)
    {
        gameObject.SetActive(true);
        _canvasGroup.blocksRaycasts = true;
        Play(1f, overTime, false);
    }

    public void Hide(float overTime)
    {
        _canvasGroup.blocksRaycasts = false;
        Play(0f, overTime, true);
    }

    private void Play(float alpha, float overTime, bool deactivate)
    {
        StopAllCoroutines();
        // An inactive object can't run a coroutine, so the alpha jumps straight to the target.
        if (!gameObject.activeInHierarchy)
        {
            _canvasGroup.alpha = alpha;
            IsAnimating = false;
            return;
        }
        StartCoroutine(FadeCoroutine(alpha, overTime, deactivate));
    }

    private IEnumerator FadeCoroutine(float alpha, float overTime, bool deactivate)
    {
        IsAnimating = true;
        float source = _canvasGroup.alpha;
        float startTime = Time.time;
        // With overTime 0 the loop is skipped and the target alpha is set at once.
        while (Time.time < startTime + overTime)
        {
            _canvasGroup.alpha = Mathf.Lerp(source, alpha, (Time.time - startTime) / overTime);
            yield return null;
        }
        _canvasGroup.alpha = alpha;
        IsAnimating = false;
        if (deactivate)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        IsAnimating = false;
    }
}
