/*
 * Runs the tutorial overlay: a resizable mask, a tip panel showing localized title and body text,
 * skip and next buttons, and an animated hand that demonstrates a swipe. Init must run first. It
 * destroys the overlay outside the tutorial game type, and otherwise makes the overlay's
 * CanvasGroup catch input and sets the button labels. The animations are coroutines that lerp on
 * Time.time and then snap to their final value. _swypeCoroutine holds the swipe loop that is
 * currently running so StopSwipe can cancel it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    [SerializeField]
    protected RectTransform _mask;
    [SerializeField]
    protected RectTransform _tipRect;
    [SerializeField]
    protected TextMeshProUGUI _tipText;
    [SerializeField]
    protected NonDrawingGraphic _collider;
    [SerializeField]
    protected Button _skipButton;
    [SerializeField]
    protected Button _nextButton;
    /// <summary>
    /// Raised by OnNextClick when the Next button is pressed.
    /// </summary>
    protected bool _pressNext;
    [SerializeField]
    protected Transform _helpfulHand;
    [SerializeField]
    protected Image _shadowed;
    Dictionary<RectPosition, Vector2> TipPositions;
    /// <summary>
    /// Handle of the latest ShowSwipe run. Each run starts its successor and overwrites this
    /// handle.
    /// </summary>
    protected Coroutine _swypeCoroutine;
    protected CanvasGroup _canvasGroup;

    public void Init()
    {
        // Outside the tutorial game type the whole overlay is destroyed, and the rest of Init is
        // skipped.
        if (GameManager.GetCurrGameType() != GameType.TUTORIAL)
        {
            Destroy(gameObject);
            return;
        }

        // A CanvasGroup must sit on this same object. Making it interactable and raycast-blocking
        // lets the overlay intercept input.
        _canvasGroup = GetComponent<CanvasGroup>();
        _canvasGroup.interactable = true;
        _canvasGroup.blocksRaycasts = true;

        _skipButton.GetComponentInChildren<TextMeshProUGUI>().text = UIStrings.SKIP;
        _nextButton.GetComponentInChildren<TextMeshProUGUI>().text = UIStrings.NEXT;
    }

    protected void SetTipRect(TutorialStep step, float overTime)
    {
        // The mask is re-centred before the text lookup, so this also happens for steps that have
        // no text.
        _mask.transform.localPosition = Vector2.zero;
        string txt = GetStepText(step);
        // A step with neither a title nor a body leaves the tip panel inactive and starts no fade.
        if (string.IsNullOrEmpty(txt))
        {
            return;
        }

        _tipText.text = GetStepText(step);
        _tipRect.gameObject.SetActive(true);
        StartCoroutine(FadeTipRect(0f, 1f, overTime));
    }

    /// <summary>
    /// Centres the mask on target, keeping its world position while reparenting, and grows it as a
    /// square. For example, source 0, destination 200 and overTime 0.5 give 100x100 at 0.25 s. It
    /// then moves the mask back under UIManager. With a null target the mask stays where it is.
    /// </summary>
    protected IEnumerator MaskScaleCoroutine(float source, float destination, Transform target, float overTime)
    {
        if (target)
        {
            _mask.transform.SetParent(target, true);
            _mask.transform.localPosition = Vector2.zero;
        }
        float startTime = Time.time;
        RectTransform maskRect = _mask.GetComponent<RectTransform>();
        // An overTime of zero or less skips the loop, so the size snaps straight to destination
        // without dividing by zero.
        while (Time.time < startTime + overTime)
        {
            maskRect.sizeDelta = Vector2.one * Mathf.Lerp(source, destination, (Time.time - startTime) / overTime);
            yield return null;
        }
        maskRect.sizeDelta = Vector2.one * destination;
        _mask.transform.SetParent(UIManager.Instance.transform, true);
    }

    protected string GetStepText(TutorialStep step)
    {
        // Keys are upper-cased. For the TutorialName "move" they are TUTORIAL_MOVE_TITLE and
        // TUTORIAL_MOVE_BODY.
        string key = ("tutorial_" + step.TutorialName + "_title").ToUpper();
        string title = UIStrings.GetPopertyValue(key);
        key = ("tutorial_" + step.TutorialName + "_body").ToUpper();
        string body = UIStrings.GetPopertyValue(key);

        // Text is returned when either part exists, and the missing part renders empty.
        if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(body))
        {
            return string.Empty;
        }

        // TextMeshPro rich text puts a centred bold title on the first line. The size tag is left
        // open, so the whole body renders at 70%.
        return "<align=\"center\"><b>" + title + "</b></align>\n<size=70%>" + body;
    }

    public void HideCollider()
    {
        _collider.enabled = false;
    }

    public void ShowCollider()
    {
        _collider.enabled = true;
    }

    #region A Handlers

    public void OnSkipClick()
    {
        Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.FINISH_TUTORIAL, UIStrings.FINISH_TUTORIAL_CONFIRM, UIManager.Instance.OnExit);
    }

    public void OnNextClick()
    {
        _pressNext = true;
    }

    /// <summary>
    /// Deactivating the object also stops its running coroutines, including the swipe loop.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #endregion

    #region Swipe Guide Moving
    /// <summary>
    /// One cycle lasts about 4.5 s: fade in at 1.5x (0.2 s), shrink to 1x (0.3 s), pause (0.1 s),
    /// glide to destination (0.7 s), fade out (0.2 s), then wait 3 s. The hand needs a CanvasGroup.
    /// </summary>
    protected IEnumerator ShowSwipe(Transform source, Vector2 destination)
    {
        float overTime = 0.2f;
        float maxSize = 1.5f;
        _helpfulHand.transform.localScale = Vector2.one * maxSize;
        _helpfulHand.transform.position = source.position;
        _helpfulHand.gameObject.SetActive(true);
        float startTime = Time.time;

        CanvasGroup canvas = _helpfulHand.GetComponent<CanvasGroup>();
        while (Time.time < startTime + overTime)
        {
            canvas.alpha = Mathf.Lerp(0f, 1f, (Time.time - startTime) / overTime);
            yield return null;
        }
        canvas.alpha = 1f;

        overTime = 0.3f;
        startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            _helpfulHand.transform.localScale = Vector2.one * Mathf.Lerp(maxSize, 1f, (Time.time - startTime) / overTime);
            yield return null;
        }
        _helpfulHand.transform.localScale = Vector2.one;

        overTime = 0.1f;
        yield return new WaitForSeconds(overTime);

        overTime = 0.7f;
        startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            // source.position is read every frame, so a moving source bends the path. destination
            // is a world position.
            _helpfulHand.transform.position = Vector2.Lerp(source.position, destination, (Time.time - startTime) / overTime);
            yield return null;
        }
        _helpfulHand.transform.position = destination;

        overTime = 0.2f;
        startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            canvas.alpha = Mathf.Lerp(1f, 0f, (Time.time - startTime) / overTime);
            yield return null;
        }
        canvas.alpha = 0f;
        _helpfulHand.gameObject.SetActive(false);

        overTime = 3f;
        yield return new WaitForSeconds(overTime);

        // The swipe repeats until StopSwipe or Hide ends it.
        _swypeCoroutine = StartCoroutine(ShowSwipe(source, destination));
    }

    protected IEnumerator FadeTipRect(float start, float destination, float overTime)
    {
        float startTime = Time.time;
        CanvasGroup tipRectCanvasGroup = _tipRect.GetComponent<CanvasGroup>();
        while (Time.time < startTime + overTime)
        {
            tipRectCanvasGroup.alpha = Mathf.Lerp(start, destination, (Time.time - startTime) / overTime);
            yield return null;
        }
        tipRectCanvasGroup.alpha = destination;
        // Clicks and raycasts are enabled only when the fade ends at a visible alpha.
        tipRectCanvasGroup.interactable = destination > 0f;
        tipRectCanvasGroup.blocksRaycasts = destination > 0f;
    }

    public void StopSwipe()
    {
        // The null check covers a swipe that was never started. The hand is hidden in either case.
        if (_swypeCoroutine != null)
        {
            StopCoroutine(_swypeCoroutine);
        }
        _helpfulHand.gameObject.SetActive(false);
    }

    #endregion
}
