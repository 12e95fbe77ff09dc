using System.Collections;
using UnityEngine;

// The loading screen backdrop: fades in over the screen and out again.
public class BgAnimController : MonoBehaviour
{
    private CanvasGroup _canvasGroup;

    public bool IsAnimating { get; private set; }

    private CanvasGroup Group
    {
        get
        {
            if (_canvasGroup == null)
            {
                _canvasGroup = GetComponent<CanvasGroup>();
                if (_canvasGroup == null)
                {
                    _canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }
            return _canvasGroup;
        }
    }

    public void Show(float overTime)
    {
        gameObject.SetActive(true);
        Group.blocksRaycasts = true;
        Play(1f, overTime, false);
    }

    public void Hide(float overTime)
    {
        Group.blocksRaycasts = false;
        Play(0f, overTime, true);
    }

    private void Play(float alpha, float overTime, bool deactivate)
    {
        StopAllCoroutines();
        if (!gameObject.activeInHierarchy)
        {
            Group.alpha = alpha;
            IsAnimating = false;
            return;
        }
        StartCoroutine(FadeCoroutine(alpha, overTime, deactivate));
    }

    private IEnumerator FadeCoroutine(float alpha, float overTime, bool deactivate)
    {
        IsAnimating = true;
        float source = Group.alpha;
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            Group.alpha = Mathf.Lerp(source, alpha, (Time.time - startTime) / overTime);
            yield return null;
        }
        Group.alpha = alpha;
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
