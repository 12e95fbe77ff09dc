/// <summary>
/// The three scenes; Loader comes first, so it is the default value.
/// </summary>
public enum SceneNames
{
    Loader,
    Menu,
    Game
}
