/*
 * Shows one costume preset as a catalog entry. Init builds the avatar with its animations stopped
 * and picks a background for the rarity. Fade hides the avatar behind a question mark, and
 * UnfadeAvatarPart reveals one part and hides the mark again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CatalogItem : MonoBehaviour {
    [SerializeField]
    private AvatarController _controller;

    [SerializeField]
    private Image _token;

    [SerializeField]
    private TextMeshProUGUI _question;

    public CatalogItem() {
    }

    // Use this for initialization
    public void Awake() {

    }

    public void Init(CostumePreset preset, int rarity) {
        _controller.SetupAvatar(preset, true);
        _controller.AnimController.StopAnimations();
        _question.enabled = false;
        _token.sprite = PrefabManager.GetAvatarBackgroundByRarity(rarity);
    }

    public void Fade() {
        _controller.FadeAvatar();
        _question.enabled = true;
    }

    public void UnfadeAvatarPart(CostumePart part) {
        _controller.UnfadeAvatarPart(part);
        _question.enabled = false;
    }
}
