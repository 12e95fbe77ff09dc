/*
 * Keeps one preset per part in an array indexed by the part's enum value. The five named
 * properties and the public get and set methods all read and write that one array. The
 * constructors fill it through the private setters.
 */
using System;
using System.Collections.Generic;

// The costume preset worn on each avatar part. Saved inside the profile, so it keeps only plain
// serializable fields.
[Serializable]
public class PlayerAvatar
{
    /// <summary>
    /// The array is sized by CostumePart.Count, so a part value at or past Count throws
    /// IndexOutOfRangeException in Get or SetPresetFor.
    /// </summary>
    private CostumePreset[] _parts = new CostumePreset[(int)CostumePart.Count];

    /// <summary>
    /// With no arguments, every part gets the profile's default costume.
    /// </summary>
    public PlayerAvatar() : this(ProfileManager.GetDefaultCostume())
    {
    }

    public PlayerAvatar(CostumePreset preset) : this(preset, preset, preset, preset, preset)
    {
    }

    public PlayerAvatar(CostumePreset hair, CostumePreset eyes, CostumePreset mouth, CostumePreset glass, CostumePreset face)
    {
        Hair = hair;
        Eyes = eyes;
        Mouth = mouth;
        Glass = glass;
        Face = face;
    }

    public CostumePreset Hair
    {
        get { return GetPresetFor(CostumePart.Hair); }
        private set { SetPresetFor(CostumePart.Hair, value); }
    }

    public CostumePreset Eyes
    {
        get { return GetPresetFor(CostumePart.Eyes); }
        private set { SetPresetFor(CostumePart.Eyes, value); }
    }

    public CostumePreset Mouth
    {
        get { return GetPresetFor(CostumePart.Mouth); }
        private set { SetPresetFor(CostumePart.Mouth, value); }
    }

    public CostumePreset Glass
    {
        get { return GetPresetFor(CostumePart.Glass); }
        private set { SetPresetFor(CostumePart.Glass, value); }
    }

    public CostumePreset Face
    {
        get { return GetPresetFor(CostumePart.Face); }
        private set { SetPresetFor(CostumePart.Face, value); }
    }

    // Every part gets its own random preset.
    public void SetRandom()
    {
        for (int i = 0; i < _parts.Length; i++)
        {
            // The int overload of Range leaves out its upper bound, so CostumePreset.Count is
            // never picked. With Count at 4, for example, the results run from 0 to 3.
            _parts[i] = (CostumePreset)UnityEngine.Random.Range(0, (int)CostumePreset.Count);
        }
    }

    public void SetPresetFor(CostumePart part, CostumePreset preset)
    {
        _parts[(int)part] = preset;
    }

    public CostumePreset GetPresetFor(CostumePart part)
    {
        return _parts[(int)part];
    }

    // Part name to preset name, the shape AVATAR_PRESET is stored in.
    public Dictionary<string, string> GetCurrPresetDict()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        for (int i = 0; i < _parts.Length; i++)
        {
            // Index i is cast back to CostumePart, so this relies on the parts being numbered 0 to
            // Count-1 with no gaps.
            dict.Add(((CostumePart)i).ToString(), _parts[i].ToString());
        }

        return dict;
    }
}
