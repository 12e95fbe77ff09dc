/*
 * Collects a name in a text-entry popup and hands it to the callback given to Show. Show clears
 * the field, sets the title and placeholder, and disables the add button until
 * OnFriendNameFieldEdit sees text. Update watches the touch keyboard and moves the panel up while
 * the keyboard is visible, then back when it closes. Confirming passes the field text to the
 * callback and hides the popup.
 */
using System;
using PlayFab;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(CanvasRenderer))]
public class AddPopup : Popup
{
    [SerializeField] private TMP_InputField _stringField;
    [SerializeField] private TextMeshProUGUI _inputPlaceholder;
    [SerializeField] private TextMeshProUGUI _title;
    [SerializeField] private Button _addButton;

    [SerializeField] private RectTransform _panelRect;

    private Vector2 _startPosition;

    protected override void Awake()
    {
        base.Awake();

        // Captured once, before any Lift, so Reset has a fixed position to return to.
        _startPosition = _panelRect.transform.localPosition;
    }
    
    private Action<string> _callback;

    public void Show(Action<string> callback)
    {
        base.Show();

        _addButton.interactable = false;
        _stringField.text = string.Empty;
        _title.text = UIStrings.ADD_FRIEND_TITLE;
        _inputPlaceholder.text = UIStrings.ENTER_NAME;
        _callback = callback;
    }

    private bool keyboardVisibility;

    private void Update()
    {
        // Polls each frame but acts only when visibility changes, so Lift and Reset run once per
        // keyboard open or close.
        if (keyboardVisibility != TouchScreenKeyboard.visible)
        {
            keyboardVisibility = TouchScreenKeyboard.visible;

            if (keyboardVisibility)
            {
                Lift();
            }
            else
            {
                Reset();
            }
        }
    }

    public void OnAddFriend()
    {
        if (_callback != null)
        {
            _callback(_stringField.text);
        }

        Hide();
    }

    public void OnFriendNameFieldEdit(string text)
    {
        _addButton.interactable = text.Length > 0;
    }

    public void OnExit()
    {
        Hide();
    }

    public void Lift()
    {
        _panelRect.transform.localPosition = _startPosition + new Vector2(0, 340);
    }

    public void Reset()
    {
        _panelRect.transform.localPosition = _startPosition;
    }

    public override PopupType GetPopupType()
    {
        return PopupType.Add;
    }
}
