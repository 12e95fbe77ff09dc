using System.Text.RegularExpressions;
using Xunit;

public class LeaderboardTests
{
    // Names the guest account as the login screen's register form does.
    private static void Register(string name)
    {
        PlayFabManager.Instance.AddUsernamePassword(name, "secret12", name.ToLower() + "@example.com",
            () => PlayFabManager.Instance.UpdateUserDisplayName(name, r => ProfileManager.GetCurrentProfile().AppendDisplayName(name), null), null);
        Play.Do("wait 1");
    }

    [Fact]
    public void AWinLoggedInRaisesTheWeeklyTop50()
    {
        Play.StartAtMenu();
        Register("Alice");
        Play.SeedMatch(4);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 5");
        string score = Regex.Match(Play.Log, @"Score:(\d+), Won: True").Groups[1].Value;

        Play.Do("click ScrMain.OnStatisticsClick", "wait 2");
        string screen = Play.Screen();
        Assert.Contains("TOP_50Content/Content/LeaderBoardItemPrefab(Clone)/_name: Alice", screen);
        Assert.Contains("TOP_50Content/Content/LeaderBoardItemPrefab(Clone)/_value: " + score, screen);
        Assert.Matches(@"TimeLeftPanel: \d\dd:\d\dh", screen);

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
        Assert.Contains("_title: Log in required", screen);

        Play.Do("click InfoPopup.OnAccept", "wait 2");
        Assert.Contains("screen: Login", Play.Screen());
    }
}
