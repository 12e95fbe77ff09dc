/*
 * Stores a player's avatar as five part names in plain strings, so it can be serialized, and
 * converts back to a PlayerAvatar. Man00 stands in for any part that is missing.
 */
using UnityEngine;

[System.Serializable]
public struct NetworkAvatar{
    
    public NetworkAvatar(string hair, string eyes, string mouth, string glass, string face)
    {
        // A null or empty part becomes the name of Man00, so every part is set after this
        // constructor.
        Hair = string.IsNullOrEmpty(hair) ? CostumePreset.Man00.ToString() : hair;
        Eyes = string.IsNullOrEmpty(eyes) ? CostumePreset.Man00.ToString() : eyes;
        Mouth = string.IsNullOrEmpty(mouth) ? CostumePreset.Man00.ToString() : mouth;
        Glass = string.IsNullOrEmpty(glass) ? CostumePreset.Man00.ToString() : glass;
        Face = string.IsNullOrEmpty(face) ? CostumePreset.Man00.ToString() : face;
        Initialized = true;
    }

    public NetworkAvatar(PlayerAvatar avatar)
    {
        Hair = avatar.Hair.ToString();
        Eyes = avatar.Eyes.ToString();
        Mouth = avatar.Mouth.ToString();
        Glass = avatar.Glass.ToString();
        Face = avatar.Face.ToString();
        Initialized = true;
    }
    /// <summary>
    /// Both constructors set this to true. A default(NetworkAvatar) keeps false, and its parts are
    /// null.
    /// </summary>
    public bool Initialized { get; private set;}

    public PlayerAvatar GetPlayerAvatar()
    {
        // An empty or null name gives Man00 without a parse. Any other string goes to ToEnum with
        // Man00 passed as the default, so a default struct gives Man00 for all five parts.
        var hair = string.IsNullOrEmpty(Hair) ? CostumePreset.Man00 : Hair.ToEnum(CostumePreset.Man00);
        var eyes = string.IsNullOrEmpty(Eyes) ? CostumePreset.Man00 : Eyes.ToEnum(CostumePreset.Man00);
        var mouth = string.IsNullOrEmpty(Mouth) ? CostumePreset.Man00 : Mouth.ToEnum(CostumePreset.Man00);
        var glass = string.IsNullOrEmpty(Glass) ? CostumePreset.Man00 : Glass.ToEnum(CostumePreset.Man00);
        var face = string.IsNullOrEmpty(Face) ? CostumePreset.Man00 : Face.ToEnum(CostumePreset.Man00);
        return new PlayerAvatar(hair, eyes, mouth, glass, face);
    }

    public string Hair;
    public string Eyes;
    public string Mouth;
    public string Glass;
    public string Face;
}
