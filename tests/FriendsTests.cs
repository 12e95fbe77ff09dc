/*
 * Drives the friends screen by typed commands and reads results back from Play.Screen text.
 * OpenFriends goes from the main menu through multiplayer to the friends screen, and AddFriend
 * fills the add popup and returns the screen after it. The tests cover an unknown name, adding,
 * showing and removing a friend, a cap of five friends, and a friends room that times out back to
 * the menu.
 */
using Xunit;

public class FriendsTests
{
    private static void OpenFriends()
    {
        Play.Do("click ScrMain.OnMultiGameClick", "wait 1", "click ScrMultiplayer.OnFriendClick", "wait 1");
    }

    private static string AddFriend(string name)
    {
        Play.Do("click ScrFriends.OnAddButtonClick", "type AddPopup._stringField " + name, "click AddPopup._addButton", "wait 1");
        return Play.Screen();
    }

    // Two accounts of the title: registering while named makes a new account and plays on it.
    private static void StartAsBobWithAlice()
    {
        Play.StartAtMenu();
        LoginTests.Register("Alice7", "alice@example.com", "secret123");
        // The second registration stays the current account, so the first is the one added as a
        // friend.
        LoginTests.Register("Bob8", "bob@example.com", "secret456");
    }

    [Fact]
    public void AFriendIsAddedShownAndRemoved()
    {
        StartAsBobWithAlice();
        OpenFriends();
        Assert.Contains("screen: Friends", Play.Screen());

        string screen = AddFriend("Nobody1");
        // An unknown name leaves its popup open, and it must be accepted before the next add.
        Assert.Contains("_body: Account not found.", screen);
        Play.Do("click InfoPopup.OnAccept");

        screen = AddFriend("Alice7");
        Assert.Contains("_friendItemPrefab(Clone)/_friendName: Alice7", screen);

        Play.Do("click FriendItem#0.onClick");
        Assert.Contains("PlayerInfoPopup/_playerNameText: Alice7", Play.Screen());
        Play.Do("click PlayerInfoPopup.OnBack", "click FriendItem#0._trashButton", "click InfoPopup.OnAccept", "wait 1");
        screen = Play.Screen();
        // After the removal is confirmed, no friend entry is left and the empty-list tip shows.
        Assert.DoesNotContain("_friendName", screen);
        Assert.Contains("_friendListTip: Add friends", screen);
    }

    [Fact]
    public void NoMoreThanFiveFriends()
    {
        Play.StartAtMenu();
        // Six accounts, the last staying current, so Player1 to Player5 are five other accounts to
        // add.
        for (int i = 1; i <= 6; i++)
        {
            LoginTests.Register("Player" + i, "p" + i + "@example.com", "secret123");
        }
        OpenFriends();
        for (int i = 1; i <= 5; i++)
        {
            AddFriend("Player" + i);
        }
        // With five friends listed, the add button shows the refusal instead of the add popup.
        Play.Do("click ScrFriends.OnAddButtonClick");
        string screen = Play.Screen();
        Assert.Contains("_body: You cannot add more friends.", screen);
        Assert.Contains("_friendName: Player5", screen);
        Assert.DoesNotContain("popup: Add", screen);
    }

    [Fact]
    public void AFriendsRoomWaitsFiftySecondsThenReturnsToTheMenu()
    {
        StartAsBobWithAlice();
        OpenFriends();
        AddFriend("Alice7");
        Play.Do("click ScrFriends.OnRoomListClick true", "click ScrFriends.OnAddButtonClick", "wait 3");
        Assert.Contains("scene: Game", Play.Screen());
        // The room's custom properties carry the invited friend's name under "fl" and the rules
        // under "rl".
        Assert.Equal("Alice7", PhotonNetwork.room.CustomProperties["fl"]);
        Assert.Equal("CrazyEights", PhotonNetwork.room.CustomProperties["rl"]);

        // After 3 + 40 seconds the room still waits; by 3 + 50 seconds it has closed with the
        // no-players popup.
        Play.Do("wait 40");
        Assert.Contains("scene: Game", Play.Screen());
        Play.Do("wait 10");
        string screen = Play.Screen();
        Assert.Contains("scene: Menu", screen);
        Assert.Contains("_title: No players", screen);
    }
}
