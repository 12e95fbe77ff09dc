/// <summary>
/// Sound effects that can be passed to AudioManager.PlaySound, such as Click.
/// </summary>
public enum Sounds
{
    Click,
    Click2,
    Buy,
    Error,
    Firework,
    GetCard,
    PutCard,
    Win,
    Lose
}
