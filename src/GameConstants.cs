public static class GameConstants
{
    // Points per finishing place, the winner first.
    public static readonly int[] POINTS_TAB = { 30, 20, 10, 5 };
    public static readonly int[] POINTS_TAB_HELL = { 60, 40, 20, 10 };
    public static readonly int[] POINTS_TAB_FOR_TWO_PLAYERS = { 20, 5 };
}
