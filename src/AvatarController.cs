/*
 * Shows an avatar as one UI image per costume part, each on a child named after the part under the
 * AvatarAnimController's transform. The image list is built in Awake or on first use and pairs
 * each part with the preset it shows. Every SetupAvatar overload and TrySetSkin write through that
 * list, taking sprites from PrefabManager by preset and part or from a costume set, while the fade
 * methods only tint the same images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Shows an avatar: one image per costume part, in the order Hair, Eyes, Mouth, Glass, Face.
[RequireComponent(typeof(AvatarAnimController))]
public class AvatarController : MonoBehaviour
{
    public class ImageContainer
    {
        public CostumePart Type;
        public CostumePreset Preset;
        public Image Image;
    }

    /// <summary>
    /// Multiplies each sprite's colors down to 15% while keeping full alpha.
    /// </summary>
    private static readonly Color FadeColor = new Color(0.15f, 0.15f, 0.15f, 1f);

    private List<ImageContainer> _imageContainers;

    public List<ImageContainer> ImageContainers
    {
        get
        {
            // Also built on first use, since code can ask before Awake, which an inactive object
            // hasn't run.
            if (_imageContainers == null)
            {
                FindImages();
            }

            return _imageContainers;
        }
    }

    private AvatarAnimController _animController;

    public AvatarAnimController AnimController
    {
        get
        {
            if (_animController == null)
            {
                // Also finds one on this object itself, where RequireComponent puts it.
                _animController = GetComponentInChildren<AvatarAnimController>();
            }

            return _animController;
        }
    }

    private void Awake()
    {
        // A copy of an avatar must draw with its own images, not with those of its original.
        FindImages();
    }

    private void FindImages()
    {
        // Each part is drawn by the image child named after it; a missing one is made here.
        Transform root = AnimController != null ? AnimController.transform : transform;
        _imageContainers = new List<ImageContainer>();
        // Covers each part value below Count, so Count has to stay the last member of the enum.
        for (int i = 0; i < (int)CostumePart.Count; i++)
        {
            CostumePart part = (CostumePart)i;
            // Only a direct child with exactly that name matches.
            Transform partTransform = root.Find(part.ToString());
            if (partTransform == null)
            {
                partTransform = new GameObject(part.ToString()).transform;
                partTransform.SetParent(root, false);
            }

            Image image = partTransform.GetComponent<Image>();
            if (image == null)
            {
                image = partTransform.gameObject.AddComponent<Image>();
            }

            // Every part starts as Man00 until a setup replaces it.
            _imageContainers.Add(new ImageContainer { Type = part, Preset = CostumePreset.Man00, Image = image });
        }
    }

    public void SetupAvatar(PlayerAvatar avatar, bool unfade = default(bool))
    {
        foreach (ImageContainer container in ImageContainers)
        {
            // Each part takes the preset the avatar gives for it, sprite and preset together.
            SetSkin(container, avatar.GetPresetFor(container.Type));
        }

        if (unfade)
        {
            UnFadeAvatar();
        }
    }

    public void SetupAvatar(CostumePreset preset, bool unfade)
    {
        SetupAvatar(new PlayerAvatar(preset), unfade);
    }

    public void SetupAvatar(AvatarCostumeSet costume)
    {
        foreach (ImageContainer container in ImageContainers)
        {
            // Sprites come from the costume set instead of PrefabManager, and one preset is
            // recorded for all parts.
            container.Preset = costume.Preset;
            container.Image.sprite = costume.GetSpriteByType(container.Type);
        }
    }

    public void LoadFromProfile()
    {
        SetupAvatar(ProfileManager.GetCurrentProfile().Avatar);
    }

    public void PlayAnimController(AvatarAnimController.Animations animation, bool loop)
    {
        AnimController.PlayAnimation(animation, loop);
    }

    // Puts the preset on one part; false when the preset has no image for that part.
    public bool TrySetSkin(CostumePreset preset, CostumePart part)
    {
        // Leaves the current image and preset unchanged when the preset has nothing for the part.
        if (PrefabManager.GetCostumePart(preset, part) == null)
        {
            return false;
        }

        SetSkin(ImageContainers.Find(x => x.Type == part), preset);
        return true;
    }

    public void FadeAvatar()
    {
        foreach (ImageContainer container in ImageContainers)
        {
            container.Image.color = FadeColor;
        }
    }

    public void UnFadeAvatar()
    {
        foreach (ImageContainer container in ImageContainers)
        {
            container.Image.color = Color.white;
        }
    }

    public void UnfadeAvatarPart(CostumePart part)
    {
        // Tints only the image of the given part back to white; the others keep their tint.
        ImageContainers.Find(x => x.Type == part).Image.color = Color.white;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SetSkin(ImageContainer container, CostumePreset preset)
    {
        container.Preset = preset;
        container.Image.sprite = PrefabManager.GetCostumePart(preset, container.Type);
    }
}
