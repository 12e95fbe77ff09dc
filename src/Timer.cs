/*
 * Writes an integer into a TextMeshPro label, activating its own GameObject if it is inactive, and
 * tints a background image with one of two inspector-set colors.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
	[SerializeField] private Color32 _selfColor, _enemyColor;
	[SerializeField] private Image _bg;

    public void SetTimer(int i)
    {
        // Callers need not call Show before setting a value.
        if (!gameObject.activeSelf) Show();
        _text.text = i.ToString();
        
    }

	public void SetTimerColor(bool self)
	{
		_bg.color = self ? _selfColor : _enemyColor;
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
