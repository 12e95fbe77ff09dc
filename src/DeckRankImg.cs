using UnityEngine;

/// <summary>
/// Class for binding rank with his texture image e.g. burger 10 -> burger_icon_10
/// </summary>
[System.Serializable]
public class DeckRankImg
{
    /// <summary>
    /// Rank paired with its texture in the inspector.
    /// </summary>
    public Rank rank;
    public Texture2D img;
}
