/*
 * Lobby overlay shown and hidden through its CanvasGroup, showing the player count. The start
 * button stays hidden until StartButtonSetActive turns it on. Aborting leaves the room; starting
 * locks the panel and begins play.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class WaitForOthersPanel : MonoBehaviour {
	[SerializeField]
	TextMeshProUGUI _text;
	[SerializeField]
	TextMeshProUGUI _stopText;
	[SerializeField]
	TextMeshProUGUI _startText;
	[SerializeField]
	Button _startBtn;

	CanvasGroup _canvas;

	void Awake()
	{
		_canvas = GetComponent<CanvasGroup>();
		_text.text = UIStrings.LAN_WAITING;
		_stopText.text = UIStrings.STOP_LAN;
		_startText.text = UIStrings.LAN_START;
		_startBtn.gameObject.SetActive(false);
	}

	public void Show()
	{
		_canvas.alpha = 1;
		_canvas.blocksRaycasts = true;
		_canvas.interactable = true;
		// Hiding the start button again means a reused panel never keeps it from a previous lobby.
		_startBtn.gameObject.SetActive(false);
		_text.text = UIStrings.LAN_WAITING;
	}

	public void UpdatePlayersNumber(int howManyPlayersCurrently, int maxPlayers)
	{
		// No separator is added, so 2 of 4 gives LAN_WAITING followed directly by "2/4".
		_text.text = UIStrings.LAN_WAITING + howManyPlayersCurrently + "/" + maxPlayers;
	}

	public void StartButtonSetActive(bool isActive)
	{
		_startBtn.gameObject.SetActive(isActive);
	}

	public void Hide()
	{
		_canvas.alpha = 0;
		_canvas.blocksRaycasts = false;
		_canvas.interactable = false;
	}

	public void AbortWaiting()
	{
		UIManager.Instance.LeaveRoom();
    }

	public void StartGame()
	{
		// Makes the panel non-interactive before starting, which blocks a second click; Show turns
		// it back on.
		_canvas.interactable = false;
		Gameplay.Play();
	}
}
