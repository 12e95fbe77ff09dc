/// <summary>
/// The four suits, numbered 0 to 3, then ALL as 4.
/// </summary>
public enum Suit
{
    HEART,
    DIAMOND,
    CLUB,
    SPADE,
    ALL
}
