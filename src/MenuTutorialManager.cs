/*
 * Runs one tutorial step as an overlay. The step coroutine enables the child raycaster so that
 * input to the screen below is blocked. It parents a sprite mask to the target transform and
 * shrinks it from a huge scale down to the given size, then shows a tip at the given height. It
 * can also start a delayed gesture hint. A mouse press runs the hide coroutine, which stops the
 * hint through the shared _helpCoroutine field, grows the mask back, lets input through again and
 * deactivates the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuTutorialManager : MonoBehaviour
{
    public SpriteMask Mask;
    public RectTransform TipRect;
    public TextMeshProUGUI TipText;
    public Image Gesture;

    private IEnumerator _helpCoroutine;
    private int _tutorialCount;
    private Dictionary<RectPosition, Vector2> TipPositions;
    private OrderedDictionary Texts;
    /// <summary>
    /// Scale of the mask at rest, and the scale each step's shrink starts from and each hide
    /// returns to.
    /// </summary>
    private Vector2 _startScale = new Vector3(1000f, 1000f);

    private void Awake()
    {
        // The gesture stays hidden until GestureShowCoroutine turns it on.
        Gesture.gameObject.SetActive(false);
    }

    public void ShowTutorial(TutorialMenuType type, float yPosition, RectPosition helpPosition, Vector2 maskSize, Transform tr)
    {
    }

    private IEnumerator MakeStepCoroutine(string title, string body, float yPosition, RectPosition helpPosition, Vector2 maskSize, Transform tr)
    {
        LockRaycast();
        float delay = 0.5f;
        float overTime = 0.5f;
        // The tip stays hidden while the mask animates and appears once the mask has reached its
        // final size.
        TipRect.gameObject.SetActive(false);
        yield return new WaitForSeconds(delay);
        Mask.gameObject.SetActive(true);
        if(helpPosition != RectPosition.NONE)
        {
            // The enumerator is kept so that HideTutorialStepCoroutine can stop this exact hint.
            _helpCoroutine = GestureShowCoroutine(helpPosition);
            StartCoroutine(_helpCoroutine);
        }
        // Parenting the mask and then zeroing its local position centres the mask on the target.
        Mask.transform.SetParent(tr);
        Mask.transform.localPosition = Vector2.zero;
        // TextMeshPro rich text: the title is centred and bold, and the body follows at 70% size.
        TipText.text = "<align=\"center\"><b>" + title + "</b></align>\n<size=70%>" + body;
        TipRect.anchoredPosition = new Vector2(TipRect.anchoredPosition.x, yPosition);
        float startTime = Time.time;
        while (Time.time < startTime + overTime)
        {
            // t runs from 0 to 1 over 0.5 s. At t = 0.5 with a maskSize of (200, 200), the scale
            // is (600, 600).
            Mask.transform.localScale = Vector2.Lerp(_startScale, maskSize, (Time.time - startTime) / overTime);
            yield return null;
        }
        Mask.transform.localScale = maskSize;
        TipRect.gameObject.SetActive(true);
        // A further 0.5 s passes before the mouse is polled.
        yield return new WaitForSeconds(delay);
        while (true)
        {
            // GetMouseButton is true for every frame the button is held, so any held press ends
            // the step.
            if (Input.GetMouseButton(0))
            {
                // Yielding on the started coroutine waits for the hide animation to finish before
                // this loop breaks.
                yield return StartCoroutine(HideTutorialStepCoroutine());
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Lock enables the tutorial's raycaster, so the tutorial takes the input of the screen below;
    /// Unlock disables it.
    /// </summary>
    public void UnlockRaycast()
    {
        GetComponentInChildren<GraphicRaycaster>().enabled = false;
    }

    public void LockRaycast()
    {
        GetComponentInChildren<GraphicRaycaster>().enabled = true;
    }

    public IEnumerator GestureShowCoroutine(RectPosition position)
    {
        // If the step is hidden within these 7 seconds, StopCoroutine cancels the wait and the
        // gesture never appears.
        float delay = 7f;
        yield return new WaitForSeconds(delay);
        Gesture.gameObject.SetActive(true);
        switch (position)
        {
            case RectPosition.UP:
                Gesture.transform.localPosition = new Vector2(0f, 600f);
                break;
            case RectPosition.DOWN:
                Gesture.transform.localPosition = new Vector2(0f, -400f);
                break;
            // Any other position shows the gesture wherever it already is.
            default:
                break;
        }
    }

    public IEnumerator HideTutorialStepCoroutine()
    {
        // The mask goes back under this object before the step target can change.
        Mask.transform.SetParent(transform);
        TipRect.gameObject.SetActive(false);
        if (_helpCoroutine != null)
        {
            StopCoroutine(_helpCoroutine);
            _helpCoroutine = null;
        }
        Gesture.gameObject.SetActive(false);
        float startTime = Time.time;
        float overTime = 0.33f;
        // The mask grows from whatever scale it has now, so a hide that comes in the middle of a
        // step still ends at _startScale.
        Vector3 currScale = Mask.transform.localScale;
        while (Time.time < startTime + overTime)
        {
            Mask.transform.localScale = Vector3.Lerp(currScale, _startScale, (Time.time - startTime) / overTime);
            yield return null;
        }
        Mask.transform.localScale = _startScale;
        UnlockRaycast();
        // Deactivating the GameObject also stops any coroutine still running on this component.
        gameObject.SetActive(false);
    }
}
