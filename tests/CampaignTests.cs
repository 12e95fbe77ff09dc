/*
 * Drives the campaign through the Play helper: each test starts at the menu, sends click and wait
 * commands, and checks the Play.Screen() text dump, the profile and PlayerPrefs. Each stage button
 * is clicked after SeedMatch with a fixed number, and PlayMatchToEnd reports the GameResult at the
 * point where play stops. StartAtMenu(path) reloads from the path that the first call returned, so
 * the purchase tests can check what was saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CampaignTests
{
    /// <summary>
    /// Joins, in screen order, the text after the prefix on each matching dump line:
    /// "…/Content/1/_number: 2" and "…/Content/1/_lockImage: [Locked]" give "_number: 2 _lockImage:
    /// [Locked]". The trailing slash keeps index 1 from matching Content/10/.
    /// </summary>
    private static string Stage(int index)
    {
        string prefix = "ScrCampaign/_scrollRect/Content/" + index + "/";
        return string.Join(" ", Play.Screen().Split('\n').Where(l => l.Contains(prefix)).Select(l => l.Substring(l.IndexOf(prefix) + prefix.Length)));
    }

    [Fact]
    public void AWonStageMovesTheMapOnWithItsStars()
    {
        Play.StartAtMenu();
        Play.Do("click ScrMain.OnCampaign", "wait 3");
        Assert.Equal("_number: 1", Stage(0));
        Assert.Equal("_number: 2 _lockImage: [Locked]", Stage(1));

        Play.SeedMatch(9);
        Play.Do("click StageButton#0.OnClick", "wait 6");
        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 8");

        // One stage is cleared; stage 0 shows its 1 to 3 stars in the image name, such as
        // [Stars2], stage 1 opens and stage 2 stays locked.
        CampaignObject campaign = ProfileManager.GetCurrentProfile().CurrentCampaign;
        Assert.Equal(1, campaign.currProgress);
        Assert.InRange(campaign.stars[0], 1, 3);
        Assert.Contains("screen: Campaign", Play.Screen());
        Assert.Equal("_number: 1 _starsImage: [Stars" + campaign.stars[0] + "]", Stage(0));
        Assert.Equal("_number: 2", Stage(1));
        Assert.Equal("_number: 3 _lockImage: [Locked]", Stage(2));
        Assert.Contains("_livesPanel/_text: 5/5", Play.Screen());
    }

    [Fact]
    public void DeckRewardsOfTwoWonStagesBothWaitForTheCardsTab()
    {
        Play.StartAtMenu();
        Play.Do("click ScrMain.OnCampaign", "wait 3");
        Play.SeedMatch(2);
        Play.Do("click StageButton#0.OnClick", "wait 6");
        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 8", "click LevelUpPopup.Hide", "wait 3");
        Assert.Contains("GrantPopup/Body: You have unlocked a new deck!", Play.Screen());
        Play.Do("click GrantPopup._exitButton", "wait 3");

        Play.SeedMatch(2);
        Play.Do("click StageButton#1.OnClick", "wait 6");
        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 8");
        // The second win leaves two deck numbers in the saved NEW_DECK_PROGRESS JSON, so the first
        // reward is kept beside the second.
        Assert.Matches("\"decks\":\\[\\d+,\\d+\\]", PlayerPrefs.GetString("NEW_DECK_PROGRESS"));
    }

    [Fact]
    public void ALostStageOffersTheLifeSaverThenKeepsTheStageAndTakesALife()
    {
        Play.StartAtMenu();
        Play.Do("click ScrMain.OnCampaign", "wait 3");
        Play.SeedMatch(4);
        Play.Do("click StageButton#0.OnClick", "wait 6");
        // Seed 4 stops the first try with no result and offers the one life saver.
        Assert.Equal(GameResult.Unknown, Play.PlayMatchToEnd());
        Assert.Contains("_body: Do you want to use a life saver and play the match again? You have 1 left.", Play.Screen());

        Play.Do("click InfoPopup.OnAccept", "wait 4");
        Assert.Equal(0u, ProfileManager.GetCurrentProfile().LifeSaver);
        Assert.Contains("Hot Restart", Play.Log);
        Assert.Contains("Panel0/CardsCounter: 5", Play.Screen());

        // The replay is lost: progress stays at 0, lives drop from 5/5 to 4/5 and no life saver is
        // left.
        Assert.Equal(GameResult.Lost, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 8");
        Assert.Equal(0, ProfileManager.GetCurrentProfile().CurrentCampaign.currProgress);
        Assert.Equal("_number: 1", Stage(0));
        Assert.Contains("_livesPanel/_text: 4/5", Play.Screen());
        Assert.Contains("_lifeSaverText: 0<sprite index=6>", Play.Screen());
    }

    [Fact]
    public void WithNoLivesTheStageAsksForALifeThatSilverBuys()
    {
        string path = Play.StartAtMenu();
        Singleton<PlayFabManager>.Instance.SubstractVirtualCurrency("LS", 5, r => { }, e => { });
        Play.StartAtMenu(path);
        Play.Do("click ScrMain.OnCampaign", "wait 3");
        // Without lives, the stage opens a popup and the scene stays Menu.
        Play.Do("click StageButton#0.OnClick");
        Assert.Contains("_title: No lives left", Play.Screen());
        Assert.Contains("scene: Menu", Play.Screen());

        Play.Do("click InfoPopup.OnAccept", "click ScrCampaign.OnLivesButtonClick");
        Assert.Contains("_body: Do you want to buy one life for 100 silver coins?", Play.Screen());
        Play.Do("click InfoPopup.OnAccept", "wait 2");
        // Buying the life for 100 silver leaves 1/5 lives and 400 silver, and both are still there
        // after reloading.
        string screen = Play.Screen();
        Assert.Contains("_livesPanel/_text: 1/5", screen);
        Assert.Contains("SilverCoins: 400", screen);
        Play.StartAtMenu(path);
        Assert.Equal(400u, ProfileManager.GetCurrentProfile().SilverCoins);
        Assert.Equal(1, ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Lives].Count);
    }

    [Fact]
    public void LifeSaversCostSilverUntilItRunsShort()
    {
        string path = Play.StartAtMenu();
        Play.Do("click ScrMain.OnCampaign", "wait 3");
        // Three accepted offers end with 3 life savers, 100 silver and a not-enough-coins popup.
        for (int i = 0; i < 3; i++)
        {
            Play.Do("click ScrCampaign.OnLifeSaverButtonClick", "click InfoPopup.OnAccept", "wait 2");
        }
        string screen = Play.Screen();
        Assert.Contains("_title: Not enough coins", screen);
        Assert.Contains("SilverCoins: 100", screen);
        Assert.Contains("_lifeSaverText: 3<sprite index=6>", screen);
        Play.StartAtMenu(path);
        Assert.Equal(100u, ProfileManager.GetCurrentProfile().SilverCoins);
        Assert.Equal(3u, ProfileManager.GetCurrentProfile().LifeSaver);
    }
}
