/*
 * Game modes share one record that holds opponents, rewards, difficulty, quests and the outcome of
 * the last finished match. Each subclass constructor fixes the GameType and default difficulty,
 * and FinishGame stores the result, statistics and quests while adding to the running score.
 * GetResult returns whatever FinishGame or ResetGame last set.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Game
{
    public GameType Type { get; protected set; }
    public List<Opponent> Opponents { get; set; }
    public List<CostumePreset> Reward { get; protected set; }
    public List<DeckPreset> DeckPresetReward { get; protected set; }
    public LocalStatistics LastStatistics { get; protected set; }
    public int TotalScore { get; protected set; }
    public Difficulty Difficulty { get; protected set; }
    public List<QuestType> Quests { get; protected set; }
    private GameResult _result;

    public void FinishGame(GameResult result, List<QuestType> quests, LocalStatistics statistics)
    {
        _result = result;
        LastStatistics = statistics;
        Quests = quests;
        // Score accumulates across finishes, so scores of 120 and then 80 give a TotalScore of
        // 200.
        TotalScore += statistics.Score;
    }

    public void ResetGame()
    {
        // Only the result is cleared, and TotalScore, LastStatistics and Quests keep their earlier
        // values.
        _result = GameResult.Unknown;
    }

    public GameResult GetResult()
    {
        return _result;
    }
}

public class Campaign : Game
{
    public int Id { get; private set; }
    public int Stars { get; private set; }

    public Campaign(List<Opponent> opponents, int id, Difficulty difficulty, List<CostumePreset> costumeGrants = null)
    {
        Type = GameType.CAMPAIGN;
        Id = id;
        Opponents = opponents;
        // Stays null when no costume grants are passed, while DeckPresetReward always starts as an
        // empty list.
        Reward = costumeGrants;
        DeckPresetReward = new List<DeckPreset>();
        Difficulty = difficulty;
    }


    /// <summary>
    /// Overloads rather than overrides the base method, so the stars are only stored when callers
    /// use this four-argument form on a Campaign.
    /// </summary>
    public void FinishGame(GameResult result, List<QuestType> quests, LocalStatistics statistics, int stars)
    {
        FinishGame(result, quests, statistics);
        Stars = stars;
    }
}

public class QuickGame : Game
{
    /// <summary>
    /// Reward and DeckPresetReward are left null here, and the same holds for Hell and Tutorial.
    /// </summary>
    public QuickGame(List<Opponent> opponents, Difficulty difficulty = Difficulty.Easy)
    {
        Type = GameType.QUICKGAME;
        Opponents = opponents;
        Difficulty = difficulty;
    }
}

public class Hell : Game
{
    public Hell(List<Opponent> opponents, Difficulty difficulty = Difficulty.Hard)
    {
        Type = GameType.HELL;
        Opponents = opponents;
        Difficulty = difficulty;
    }
}

public class Tutorial : Game
{
    public Tutorial(List<Opponent> opponents)
    {
        Type = GameType.TUTORIAL;
        Opponents = opponents;
        Difficulty = Difficulty.Hard;
    }
}

public class PvP : Game
{
    public enum ModeType { Random, Friend, Undefined}

    public ModeType Mode;

    /// <summary>
    /// Starts with an empty opponent list, and Difficulty keeps the enum's default value.
    /// </summary>
    public PvP(ModeType type)
    {
        Type = GameType.MULTIPLAYER;
        Mode = type;
        Opponents = new List<Opponent>();
    }
}
