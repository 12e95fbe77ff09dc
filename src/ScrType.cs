/// <summary>
/// The menu screens, with None first as the default for no screen.
/// </summary>
public enum ScrType
{
    None,
    Main,
    Campaign,
    MultiPlayer,
    Login,
    Register,
    Top50,
    Shop,
    Help,
    Friends,
    League,
    Profile,
    Credits,
    Quests
}
