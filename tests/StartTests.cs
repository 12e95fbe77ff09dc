/*
 * Starts the app from new or reused data paths and checks where it lands. A first start plays the
 * tutorial, and a restart on the same path opens the menu for the same player. A Polish start
 * plays Makao, and a PlayFabTitle.json in the data folder raises the maintenance or the update
 * popup.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void AFirstStartPlaysTheTutorialAndALaterStartShowsTheMenu()
    {
        // The returned data path is kept so the second start reuses the same saved data.
        string dataPath = Play.Start();
        string account = ProfileManager.GetCurrentProfile().PlayerId;
        Play.Do("wait 8");
        string screen = Play.Screen();
        Assert.Contains("scene: Game", screen);
        Assert.Contains("_tipText: <align=\"center\"><b>Welcome</b>", screen);
        Assert.Contains("CrazyEights", Play.Log);

        Play.Start(dataPath);
        screen = Play.Screen();
        // The restart must come back with the same PlayerId, not a new account.
        Assert.Equal(account, ProfileManager.GetCurrentProfile().PlayerId);
        Assert.Contains("scene: Menu", screen);
        Assert.Contains("screen: Main", screen);
        Assert.Contains("TopPanel/Silver/SilverCoins: 500", screen);
        Assert.Contains("TopPanel/Gold/GoldCoins: 5", screen);
        Assert.DoesNotContain("Round: 0", Play.Log);
    }

    [Fact]
    public void APolishStartPlaysMakaoUnderItsLogo()
    {
        Play.Start(language: SystemLanguage.Polish);
        Play.Do("wait 8");
        string screen = Play.Screen();
        Assert.Contains("Makao LogoImg", Play.Log);
        Assert.Contains("Loader/LogoImg: [MakaoLogo]", screen);
        // The Makao tutorial deck deals the queen of hearts where Crazy Eights deals the eight.
        Assert.Contains("Hand/QUEEN_HEART", screen);
    }

    // The saved title's data, as a user edits it in the data folder.
    private static string TitleData(string json)
    {
        // The file is written before Play.Start is given this folder.
        string data = Play.NewDataPath();
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "PlayFabTitle.json"), json);
        return data;
    }

    [Fact]
    public void MaintenanceInTheTitleDataKeepsItsPopupAndANewerVersionAsksForAnUpdate()
    {
        Play.Start(TitleData("{\"Maintenance\": true}"));
        Assert.Contains("_title: Technical maintenance", Play.Screen());

        Play.Do("click InfoPopup.OnAccept");
        string screen = Play.Screen();
        Assert.Contains("popup: Info", screen);
        Assert.Contains("_title: Technical maintenance", screen);

        // A title Version of 1.1 makes the start stop in the Loader scene with the update popup.
        Play.Start(TitleData("{\"Version\": \"1.1\"}"));
        screen = Play.Screen();
        Assert.Contains("_title: Update available", screen);
        Assert.Contains("scene: Loader", screen);
    }
}
