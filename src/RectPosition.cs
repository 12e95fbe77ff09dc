/// <summary>
/// Vertical placements; NONE comes first, so it is the default value.
/// </summary>
public enum RectPosition
{
    NONE,
    UP,
    DOWN
}
