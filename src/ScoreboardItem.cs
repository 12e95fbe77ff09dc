/*
 * Read-only scoreboard row holding a player's id, name, avatar, score and whether it is the local
 * player, all set once by the constructor.
 */
using UnityEngine;

public class ScoreboardItem
{

    public int PlayerId
    {
        get;
        private set;
    }

    public string PlayerName
    {
        get;
        private set;
    }

    public PlayerAvatar Avatar
    {
        get;
        private set;
    }

    public int Score
    {
        get;
        private set;
    }

    public bool Local
    {
        get;
        private set;
    }

    public ScoreboardItem(int id, string name, PlayerAvatar avatar, int score, bool local)
    {
        PlayerId = id;
        PlayerName = name;
        Avatar = avatar;
        Score = score;
        Local = local;
    }
}
