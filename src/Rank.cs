/// <summary>
/// Card ranks in declared order, TWO to ACE, numbered 0 to 12. COUNT is 13 and NONE is 14.
/// </summary>
public enum Rank
{
    TWO,
    THREE,
    FOUR,
    FIVE,
    SIX,
    SEVEN,
    EIGHT,
    NINE,
    TEN,
    JACK,
    QUEEN,
    KING,
    ACE,
    COUNT,
    NONE
}
