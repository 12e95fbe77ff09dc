/*
 * Checks the multiplayer screens for a registered player: matchmaking with no opponent, the league
 * leaderboard, and leaving. StartRegistered registers an account first, with an e-mail built from
 * the name. Results are read from the game log, PhotonNetwork's room and connection state, and the
 * screen text.
 */
using Xunit;

public class MultiplayerTests
{
    // The multiplayer screens are for named players only.
    private static void StartRegistered(string name)
    {
        Play.StartAtMenu();
        LoginTests.Register(name, name + "@example.com", "secret12");
    }

    [Fact]
    public void MatchmakingWithNoOpponentLeavesWithTheNoPlayersPopup()
    {
        StartRegistered("Tester");
        Play.Do("click ScrMain.OnMultiGameClick", "wait 2");
        // Opening the multiplayer screen joins the lobby and leaves no loading indicator on.
        Assert.Contains("@OnJoinedLobby", Play.Log);
        Assert.False(Loader.IsLoadingIndicatorActive());

        // With nobody to join, the random join fails and the player's own room is made for two
        // players under the Crazy Eights rules, with one of two seats filled.
        Play.Do("click ScrMultiplayer.StartMatchMaker", "wait 5");
        Assert.Contains("@OnPhotonRandomJoinFailed", Play.Log);
        Assert.Equal(2, PhotonNetwork.room.MaxPlayers);
        Assert.Equal("CrazyEights", PhotonNetwork.room.CustomProperties[PhotonNetworkManager.RoomProperty.Rules]);
        Assert.Contains("WaitForOthersPanel/_text: Waiting for players: 1/2", Play.Screen());

        // Within 5 + 25 seconds of starting matchmaking, the empty room gives up and returns to
        // the multiplayer menu with the no-players popup.
        Play.Do("wait 25");
        string screen = Play.Screen();
        Assert.Contains("scene: Menu", screen);
        Assert.Contains("screen: MultiPlayer", screen);
        Assert.Contains("_title: No players", screen);
    }

    [Fact]
    public void LeagueLeaderboardAroundMeAfterTheTop10ListsThePlayer()
    {
        StartRegistered("Leaguer");
        // The around-me list is opened after the top-10 list; in that order it is expected to list
        // the player at level 1.
        Play.Do("click ScrMain.OnMultiGameClick", "wait 2", "click ScrMultiplayer.OnLeagueClick", "wait 2",
            "click ScrLeague.OnClickTop10LvPlayers true", "wait 2", "click ScrLeague.OnClickAroundMeLvPlayers true", "wait 2");
        string screen = Play.Screen();
        Assert.Contains("LeaderBoardItemPrefab(Clone)/_name: Leaguer", screen);
        Assert.Contains("LeaderBoardItemPrefab(Clone)/_value: Level 1", screen);
    }

    [Fact]
    public void BackFromMultiplayerDisconnectsAndRemovesTheNetworkManager()
    {
        StartRegistered("Leaver");
        Play.Do("click ScrMain.OnMultiGameClick", "wait 2");
        Assert.True(PhotonNetwork.connected);
        Play.Do("click ScrMultiplayer.OnBack", "wait 2");
        // Going back disconnects, removes the network manager and shows the main screen.
        Assert.False(PhotonNetwork.connected);
        Assert.True(PhotonNetworkManager.Instance == null);
        Assert.Contains("screen: Main", Play.Screen());
    }
}
