using System.Collections.Generic;
using UnityEngine;

// One costume preset: the image of every avatar part, kept on the preset's prefab.
public class AvatarCostumeSet : MonoBehaviour
{
    public List<PrefabManager.SkinSet> Skins = new List<PrefabManager.SkinSet>();

    public CostumePreset Preset { get; private set; }

    public void SetPreset(CostumePreset preset)
    {
        Preset = preset;
    }

    // Null when the preset has no image for that part.
    public Sprite GetSpriteByType(CostumePart part)
    {
        PrefabManager.SkinSet skin = Skins.Find(x => x.Type == part);
        if (skin == null || skin.Image == null)
        {
            return null;
        }

        return skin.Image.sprite;
    }
}
