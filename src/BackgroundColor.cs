using UnityEngine;

/// <summary>
/// Class for setting basic background color. Used also for cards visualization
/// </summary>
[System.Serializable]
public class BackgroundColor
{
    /// <summary>
    /// Named colour entry set in the inspector.
    /// </summary>
    public ColorNames name;
    public Color32 color;
}
