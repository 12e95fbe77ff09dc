using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A costume on sale in the shop, with a buy button per currency it is sold for.
public class AvatarItemUI : MonoBehaviour
{
    public Button SilverCostBtn;
    public Button GoldCostBtn;
    public AvatarController Controller;

    [SerializeField] private TextMeshProUGUI _silverCostText;
    [SerializeField] private TextMeshProUGUI _goldCostText;
    [SerializeField] private Image _background;
    [SerializeField] private GameObject _unlockedMark;

    public CostumePreset _costume { get; private set; }

    // A cost of -1 means the costume is not sold for that currency, and its button is hidden.
    public void Init(AvatarCostumeSet costume, int id, int rarity, int silverCost, int goldCost)
    {
        _costume = costume.Preset;
        name = costume.Preset.ToString();
        Controller.SetupAvatar(costume);
        _background.sprite = PrefabManager.GetAvatarBackgroundByRarity(rarity);

        SilverCostBtn.gameObject.SetActive(silverCost >= 0);
        GoldCostBtn.gameObject.SetActive(goldCost >= 0);
        _silverCostText.gameObject.SetActive(silverCost >= 0);
        _goldCostText.gameObject.SetActive(goldCost >= 0);
        _silverCostText.text = silverCost.ToString();
        _goldCostText.text = goldCost.ToString();
        _unlockedMark.SetActive(false);
    }

    // An owned costume can't be bought again.
    public void Unlock()
    {
        SilverCostBtn.gameObject.SetActive(false);
        GoldCostBtn.gameObject.SetActive(false);
        _silverCostText.gameObject.SetActive(false);
        _goldCostText.gameObject.SetActive(false);
        _unlockedMark.SetActive(true);
    }
}
