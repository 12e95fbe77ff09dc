using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// One stage on the campaign map: its number, the stars won on it, and a click only while it is
// the stage to play.
public class StageButton : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _number;
    [SerializeField] private Image _starsImage;
    [SerializeField] private Image _lockImage;
    [SerializeField] private Button _button;

    public Stage _stage { get; private set; }

    // The scale the button is shown at; the stage to play stands out bigger.
    public Vector3 size { get; private set; }

    private Action<StageButton> _callback;

    public void Init(Stage stage, bool done, bool current, Sprite stars, Action<StageButton> callback)
    {
        _stage = stage;
        _callback = callback;
        size = current ? Vector3.one * 1.2f : Vector3.one;

        _number.text = (stage.Id + 1).ToString();
        _starsImage.sprite = stars;
        _starsImage.enabled = done;
        _lockImage.enabled = !done && !current;
        _button.interactable = current;
    }

    public void OnClick()
    {
        if (_button.interactable && _callback != null)
        {
            _callback(this);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
