/*
 * Shows a demand as either rank text or a suit picture, turning one on and the other off; Clear
 * hides both.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Shows the rank or suit currently demanded.
public class DemandIcon : MonoBehaviour
{
    [SerializeField] private Image _suitImage;
    [SerializeField] private TextMeshProUGUI _rankText;

    public void Set(Rank rank)
    {
        _rankText.text = GameRulesController.GetRankName(rank);
        _rankText.gameObject.SetActive(true);
        _suitImage.gameObject.SetActive(false);
    }

    public void Set(Suit suit)
    {
        // The suit picture comes from the Default deck textures whatever deck the player uses.
        Texture2D texture = PrefabManager.GetCustomDeckTexture(DeckPreset.Default, suit);
        _suitImage.sprite = PrefabManager.MakeSprite(texture);
        _suitImage.gameObject.SetActive(true);
        _rankText.gameObject.SetActive(false);
    }

    public void Clear()
    {
        _rankText.text = string.Empty;
        _rankText.gameObject.SetActive(false);
        _suitImage.gameObject.SetActive(false);
    }
}
