/*
 * Checks the weekly top-50 board after a logged-in win, and the log-in prompt a guest gets
 * instead.
 */
using System.Text.RegularExpressions;
using Xunit;

public class LeaderboardTests
{
    [Fact]
    public void AWinLoggedInRaisesTheWeeklyTop50()
    {
        Play.StartAtMenu();
        LoginTests.Register("Alice", "alice@example.com", "secret12");
        // Seed 8 gives a skirmish that the played-out moves are expected to win.
        Play.SeedMatch(8);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 5");
        // The score comes from the game's log line for the won match; Groups[1] is empty if no
        // such line was written, which the next assert catches.
        string score = Regex.Match(Play.Log, @"Score:(\d+), Won: True").Groups[1].Value;
        Assert.NotEmpty(score);

        Play.Do("click ScrMain.OnStatisticsClick", "wait 2");
        string screen = Play.Screen();
        Assert.Contains("TOP_50Content/Content/LeaderBoardItemPrefab(Clone)/_name: Alice", screen);
        Assert.Contains("TOP_50Content/Content/LeaderBoardItemPrefab(Clone)/_value: " + score, screen);
        // The time left shows as two-digit days and hours.
        Assert.Matches(@"TimeLeftPanel: \d\dd:\d\dh", screen);

        // The around-me tab is expected to list the same score.
        Play.Do("click ScrTop50.OnClickAroundMe true", "wait 1");
        Assert.Contains("AROUNDContent/Content/LeaderBoardItemPrefab(Clone)/_value: " + score, Play.Screen());
    }

    [Fact]
    public void AGuestIsAskedToLogInBeforeTheTop50()
    {
        Play.StartAtMenu();
        Play.Do("click ScrMain.OnStatisticsClick", "wait 1");
        string screen = Play.Screen();
        Assert.Contains("screen: Main", screen);
        // A guest stays on the main screen under the prompt, and accepting it opens the login
        // screen.
        Assert.Contains("_title: Log in required", screen);

        Play.Do("click InfoPopup.OnAccept", "wait 2");
        Assert.Contains("screen: Login", Play.Screen());
    }
}
