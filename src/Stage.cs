/*
 * Holds one campaign stage's id, opponents, reward presets, difficulty and stars. They are set in
 * the constructor and are read-only outside the class. The lists are kept as passed, not copied.
 */
using System.Collections.Generic;

public class Stage
{
    public Stage(int id, List<Opponent> opponents, List<CostumePreset> reward, Difficulty difficulty, int stars, int score, bool isLast)
    {
        Id = id;
        Opponents = opponents;
        Reward = reward;
        Difficulty = difficulty;
        Stars = stars;
    }

    public int Id { get; private set; }
    public List<Opponent> Opponents { get; private set; }
    public List<CostumePreset> Reward { get; private set; }
    public Difficulty Difficulty { get; private set; }
    public int Stars { get; private set; }
}
