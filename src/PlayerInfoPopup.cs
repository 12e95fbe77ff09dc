/*
 * Displays a player's name on top of the base popup's visibility handling; OnBack hides it again.
 */
using PlayFab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasRenderer))]
public class PlayerInfoPopup : Popup
{
    [SerializeField] private TextMeshProUGUI _playerNameText;

    public void Show(string name, string id)
    {
        Show();
        _playerNameText.text = name;
    }

    public void OnBack()
    {
        Hide();
    }

    public override PopupType GetPopupType()
    {
        return PopupType.PlayerInfo;
    }
}
