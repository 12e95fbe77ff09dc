/// <summary>
/// Holds the results and timings of one game, with every field starting at zero or false.
/// </summary>
public class LocalStatistics {
    public float StartTime;
    public float EndTime;
    public float GameTime;
    public bool Won;
    public int Score;
    public int MaxCarriage;
    public int Rounds;
    public int Draws;

    public LocalStatistics() {
        StartTime = 0;
        EndTime = 0;
        GameTime = 0;
        Won = false;
        Score = 0;
        MaxCarriage = 0;
        Rounds = 0;
        Draws = 0;
    }
}
