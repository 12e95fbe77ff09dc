/*
 * Plays seeded quick games from the menu and checks the table, the result board, the profile and
 * the coin popups. Play.SeedMatch comes before the click that starts each match, so the deal and
 * the result are set. Screen text is matched with regular expressions, and the log is parsed for
 * values such as GameTime. Pile keeps only the discard-pile lines, so an EndsWith check reads the
 * top card.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class QuickGameTests
{
    [Fact]
    public void AQuickGameAgainstThreeCpusPlaysToItsResultAndBackToTheMenu()
    {
        Play.StartAtMenu();
        Play.Do("wait 60");
        Play.SeedMatch(7);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        string table = Play.Screen();
        Assert.Contains("scene: Game", table);
        // Four player panels, for the player and three CPUs, and five cards in the player's hand
        // at Panel0.
        Assert.Equal(4, Regex.Matches(table, "Panel\\d/PlayerPanelText").Count);
        Assert.Equal(5, Regex.Matches(table, "Panel0/Hand/").Count);
        Assert.Contains("Indicator: [Turn]", table);
        Assert.Contains("DiscardPile/", table);

        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        // The match time runs from the first turn to the end, however long the menu was open before.
        float gameTime = float.Parse(Regex.Match(Play.Log, "GameTime: (\\S+),").Groups[1].Value);
        // GameTime is the text between "GameTime: " and the next comma. With 100 s since the level
        // loaded, any value from 85 to 100 passes.
        Assert.InRange(gameTime, Time.timeSinceLevelLoad - 15f, Time.timeSinceLevelLoad);
        string board = Play.Screen();
        Assert.Matches("Nick: 1\\s+Player", board);
        Assert.Equal(4, Regex.Matches(board, "ScoreBoardRow\\(Clone\\)/Nick").Count);

        Play.Do("click ScrWinner.OnHomeClick", "wait 5");
        string menu = Play.Screen();
        Assert.Contains("screen: Main", menu);
        Profile profile = ProfileManager.GetCurrentProfile();
        Assert.Equal(1, profile.Statistics.MatchCount);
        Assert.Equal(1, profile.Statistics.Won);
        Assert.Equal(GameConstants.POINTS_TAB[0], profile.Exp);

        // Back from the match: the level-up popup, then the silver earned.
        Assert.Contains("popup: Levelup", menu);
        // The menu still shows 500 silver while the popups are up. The 30 earned appears only
        // after the grant popup moves on, giving 530.
        Assert.Contains("TopPanel/Silver/SilverCoins: 500", menu);
        Play.Do("click LevelUpPopup.Hide", "wait 3");
        Assert.Contains("PopUpManager/GrantPopup/Body: + 30", Play.Screen());
        Play.Do("click GrantPopup.ShowNextPopup", "wait 3");
        Assert.Contains("TopPanel/Silver/SilverCoins: 530", Play.Screen());
    }

    [Fact]
    public void WinsInARowThatCrossTwoLevelsEndTheLevelUpPopupOnTheLastLevel()
    {
        // A point short of level 2; three wins played again from the winner board add 90.
        string path = Play.StartAtMenu();
        // EXP is written to PlayFab one point below the level-1 threshold, with empty callbacks.
        // The one-second wait and the restart from the same path come before the profile is used.
        var exp = new StatisticUpdate { StatisticName = "EXP", Value = ProfileManager.ConvertLvToExp(1) - 1 };
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { exp } }, r => { }, e => { });
        Play.Do("wait 1");
        Play.StartAtMenu(path);
        Play.SeedMatch(2);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        // Two restarts from the winner board, both with seed 3, make three wins in a row together
        // with the first match.
        foreach (int seed in new[] { 3, 3 })
        {
            Play.SeedMatch(seed);
            Play.Do("click ScrWinner.OnRestartClick", "wait 10");
            Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        }

        Play.Do("click ScrWinner.OnHomeClick", "wait 10");
        string screen = Play.Screen();
        Assert.Contains("LevelUpPopup/Title: Level 3", screen);
        Assert.Contains("LevelUpPopup/Body: Experience: | " + ProfileManager.GetCurrentProfile().Exp + "/" + ProfileManager.ConvertLvToExp(3), screen);
    }

    [Fact]
    public void AnIllegalCardGoesBackAndCardsOfTheSameRankFollowAndStackTheirSkip()
    {
        Play.StartAtMenu();
        Play.SeedMatch(4);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        Assert.EndsWith("DiscardPile/TEN_DIAMOND/_label: 10♦", Pile(Play.Screen()));

        // The six of spades matches neither the rank nor the suit of 10♦. The card stays in the
        // hand, the turn stays with the player and the pile top is unchanged.
        Play.Do("play SIX SPADE");
        string refused = Play.Screen();
        Assert.Contains("Panel0/Hand/SIX_SPADE", refused);
        Assert.Contains("Panel0/Indicator: [Turn]", refused);
        Assert.EndsWith("10♦", Pile(refused));

        // 4♦ follows 10♦ on suit, and 4♥ follows on rank in the same turn. The hand drops from
        // five cards to three, and the two fours leave a skip counter of 2.
        Play.Do("play FOUR DIAMOND", "play FOUR HEART", "wait 1");
        string played = Play.Screen();
        Assert.EndsWith("DiscardPile/FOUR_HEART/_label: 4♥", Pile(played));
        Assert.Equal(3, Regex.Matches(played, "Panel0/Hand/").Count);
        Assert.Contains("[SkipTurn]", played);
        Assert.Contains("_counterText: 2", played);
    }

    [Fact]
    public void ASkipBoosterPassesTheTurnAndLeavingAMatchCountsAsALossWithNoExp()
    {
        Play.StartAtMenu();
        Play.SeedMatch(4);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        Assert.Equal(2, Regex.Matches(Play.Screen(), "_boosterPanel/.*: x4").Count);
        // The skip booster ends the turn with no card leaving the hand, which still holds five.
        // One booster count falls from x4 to x3.
        Play.Do("click BoostersPanel.OnBoosterClick Skip", "wait 1");
        string skipped = Play.Screen();
        Assert.DoesNotContain("Panel0/Indicator: [Turn]", skipped);
        Assert.Equal(5, Regex.Matches(skipped, "Panel0/Hand/").Count);
        Assert.Matches("_boosterPanel/.*: x3", skipped);

        // Leaving mid-match still counts one match played, none won and no experience.
        Play.Do("click UIManager.OnExit", "wait 3");
        Assert.Contains("screen: Main", Play.Screen());
        Profile profile = ProfileManager.GetCurrentProfile();
        Assert.Equal(1, profile.Statistics.MatchCount);
        Assert.Equal(0, profile.Statistics.Won);
        Assert.Equal(0, profile.Exp);
    }

    private static string Pile(string screen)
    {
        return string.Join("\n", screen.Split('\n').Where(l => l.Contains("/DiscardPile/")));
    }
}
