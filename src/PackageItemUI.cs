using TMPro;
using UnityEngine;
using UnityEngine.UI;

// A coin package in the shop: bought with the other coins on the silver button, with money on
// the gold one.
public class PackageItemUI : MonoBehaviour
{
    public Button SilverCostBtn;
    public Button GoldCostBtn;

    [SerializeField] private TextMeshProUGUI _amountText;
    [SerializeField] private TextMeshProUGUI _currencyCostText;
    [SerializeField] private TextMeshProUGUI _priceText;
    [SerializeField] private Image _icon;

    // A cost of -1 means no price in that coin; silver is shown when both are set.
    public void SetCost(int silverCost, int goldCost, string price, int amount, CurrencyType type)
    {
        _amountText.text = "+" + amount;

        bool byCurrency = silverCost > 0 || goldCost > 0;
        SilverCostBtn.gameObject.SetActive(byCurrency);
        if (byCurrency)
        {
            _currencyCostText.text = (silverCost > 0 ? silverCost : goldCost).ToString();
        }

        _priceText.text = price;
    }

    public void Init(int id, Sprite icon)
    {
        _icon.sprite = icon;
    }
}
