/*
 * Fills a friend-list row with the friend's username. Clicking the trash button asks for
 * confirmation, and confirming calls Remove, which hands the friend's PlayFab ID to the callback
 * supplied in Init.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab;
using PlayFab.ClientModels;
using System;

public class FriendItem : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _friendName;

    [SerializeField]
    private Button _trashButton;

    /// <summary>
    /// Kept so that Remove and GetFriendName can read the ID and username after Init.
    /// </summary>
    private FriendInfo _info;

    Action<string> _removeCallback;

    public void Init(FriendInfo info, Action<string> removeCallback)
    {
        _friendName.text = info.Username;
        _info = info;
        _removeCallback = removeCallback;

        _trashButton.onClick.AddListener(() =>
        {
            Singleton<PopUpManager>.Instance.ShowConfirm("Potwierdzenie", "Czy napewno chcesz usunąć znajomego?", Remove, null, false);
        });
    }

    public void Remove()
    {
        _removeCallback(_info.FriendPlayFabId);
    }

    public string GetFriendName()
    {
        return _info.Username;
    }
}
