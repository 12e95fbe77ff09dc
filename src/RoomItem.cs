/*
 * Shows a room's name in a list row and keeps the RoomInfo it was built from.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RoomItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _roomName;
    private RoomInfo _info;

    public void Init(RoomInfo info)
    {
        _roomName.text = info.Name;
        _info = info;
    }
}
