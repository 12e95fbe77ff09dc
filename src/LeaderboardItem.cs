using TMPro;
using UnityEngine;
using UnityEngine.UI;

// One leaderboard row: place, name, avatar, value, and a bar as long as the value against the
// leader's.
public class LeaderboardItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _position;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private TextMeshProUGUI _value;
    [SerializeField] private Image _bar;
    [SerializeField] private Image _background;
    [SerializeField] private AvatarController _avatar;

    public void SetItem(int position, string name, int value, float fraction, Color color, StatType type, PlayerAvatar avatar)
    {
        // Positions count from 0.
        _position.text = (position + 1).ToString();
        _name.text = name;
        _value.text = type == StatType.EXP ? UIStrings.LVL + " " + (ProfileManager.ConvertExpToLevel(value) + 1) : value.ToString();
        _bar.fillAmount = fraction;
        _background.color = color;
        _avatar.SetupAvatar(avatar, false);
    }
}
