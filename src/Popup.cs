/*
 * Base for popups that show and hide by switching a CanvasGroup's alpha, raycast blocking and
 * interactivity. Subclasses that override Awake must call base.Awake, since Show, Hide and
 * IsVisible all use the group it finds.
 */
using UnityEngine;

public abstract class Popup : MonoBehaviour
{
    protected CanvasGroup _canvas;
    protected virtual void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
    }

    public virtual void Show()
    {
        _canvas.alpha = 1;
        _canvas.blocksRaycasts = true;
        _canvas.interactable = true;
    }

    public virtual void Hide()
    {
        if (_canvas == null)
        {
            Debug.Log(name);
        }

        _canvas.alpha = 0;
        _canvas.blocksRaycasts = false;
        _canvas.interactable = false;
    }

    public bool IsVisible()
    {
        return _canvas.alpha > 0;
    }

    public abstract PopupType GetPopupType();
}
