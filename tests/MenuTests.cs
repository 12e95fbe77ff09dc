/*
 * Covers main menu features by typed commands: rewarded ads and their charges, the hidden switch
 * between rule sets, news shown after a level change, the help panels, saved volumes, quitting and
 * the credits links. Play.StartAtMenu gives each test a fresh data folder. Tests that restart pass
 * the returned path back to Play.Start, so the second start reads what the first saved.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void RewardedAdAddsFiftySilver()
    {
        Play.StartAtMenu();
        // The log shows the rewarded video request, and the grant popup shows +50.
        Play.Do("click ScrMain.OnPlayAdClick", "wait 2");
        Assert.Contains("@ShowAd: rewardedVideo", Play.Log);
        Assert.Contains("PopUpManager/GrantPopup/Body: + 50", Play.Screen());
        Play.Do("click GrantPopup.ShowNextPopup", "wait 3");
        // 550 after the +50 grant means a fresh profile starts with 500 silver.
        Assert.Contains("TopPanel/Silver/SilverCoins: 550", Play.Screen());
        Assert.Equal(550u, ProfileManager.GetCurrentProfile().SilverCoins);
    }

    [Fact]
    public void WithNoAdChargeLeftTheAdButtonCountsDownAndGivesNothing()
    {
        Play.StartAtMenu();
        // The Ads currency count is the number of ad charges left, and the loop spends each of
        // them.
        int charges = ProfileManager.GetCurrentProfile().Currencies[CurrencyType.Ads].Count;
        for (int i = 0; i < charges; i++)
        {
            Play.Do("click ScrMain.OnPlayAdClick", "wait 2", "click GrantPopup.ShowNextPopup", "wait 3");
        }
        uint silver = ProfileManager.GetCurrentProfile().SilverCoins;
        Play.Do("click ScrMain.OnPlayAdClick", "wait 2");
        // With no charge left a click grants nothing, and the button shows a countdown in hours,
        // minutes and seconds.
        Assert.Equal(silver, ProfileManager.GetCurrentProfile().SilverCoins);
        Assert.Matches(@"_adText: \d\dh:\d\dm:\d\ds", Play.Screen());
    }

    [Fact]
    public void HiddenInfoButtonClickedTwiceSwitchesTheRulesAndLogo()
    {
        Play.StartAtMenu();
        Assert.Contains("Loader/LogoImg: [CrazyEightsLogo]", Play.Screen());
        Play.Do("click TopPanel.OnInfoClick", "wait 1", "click ScrInfo.HiddenButtonClick");
        // The first hidden click leaves the rules at Crazy Eights.
        Assert.Equal(RulesType.CrazyEights, GameRulesController.GetCurrentGameRules()._rulesType);
        Play.Do("click ScrInfo.HiddenButtonClick", "wait 3");
        // The second hidden click switches to Makao, returns to the main screen and swaps the
        // loader logo.
        Assert.Equal(RulesType.Makao, GameRulesController.GetCurrentGameRules()._rulesType);
        string screen = Play.Screen();
        Assert.Contains("screen: Main", screen);
        Assert.Contains("Loader/LogoImg: [MakaoLogo]", screen);
    }

    [Fact]
    public void UnreadNewsShowsOnceOnTheMenuAfterThePrivacyPolicyWasAccepted()
    {
        string path = Play.StartAtMenu();
        // A fresh profile gets no news popup on its first start.
        Assert.DoesNotContain("popup: Info", Play.Screen());
        // The welcome news is for players above level 1.
        var exp = new StatisticUpdate { StatisticName = "EXP", Value = ProfileManager.ConvertLvToExp(3) };
        // Both callbacks are empty; the one-second wait gives the update time before the restart.
        PlayFabClientAPI.UpdatePlayerStatistics(new UpdatePlayerStatisticsRequest { Statistics = new List<StatisticUpdate> { exp } }, r => { }, e => { });
        Play.Do("wait 1");
        Play.Start(path);
        Play.Do("wait 2");
        // The restart shows the welcome news once. The next restart, on the same folder, does not
        // show it again.
        Assert.Contains("InfoPopup/_title: Welcome", Play.Screen());
        Play.Start(path);
        Play.Do("wait 2");
        Assert.DoesNotContain("popup: Info", Play.Screen());
    }

    [Fact]
    public void HelpShowsARulePanelForEachFunctionCardThatHasARuleText()
    {
        Play.StartAtMenu();
        Play.Do("click ScrMain.OnRulesClick", "wait 2");
        string screen = Play.Screen();
        Assert.Contains("_title: WILD CARD", screen);
        Assert.Contains("_cardsLayout/EIGHT_ALL/_label: 8", screen);
        // Building the rule panels must not log an exception.
        Assert.DoesNotContain("Exception", Play.Log);
        // Mau-Mau's DontOverlain has no rule text, so it has no panel.
        Play.StartAtMenu(language: SystemLanguage.German);
        Play.Do("click ScrMain.OnRulesClick", "wait 2");
        screen = Play.Screen();
        Assert.Contains("_title: WILD CARD", screen);
        Assert.DoesNotContain("[" + FunctionType.DontOverlain + "]", screen);
    }

    [Fact]
    public void VolumesAreSavedShownByTheSlidersAndPlayedAtOnTheNextStart()
    {
        string path = Play.StartAtMenu();
        Play.Do("click SettingsButton.OnSoundVolumeChange 0.25", "click SettingsButton.OnMusicVolumeChange 0.5");
        // The in-memory volumes are reset before the restart, so the values asserted after it can
        // only come from what was saved.
        Settings.SoundVolume = 1f;
        Settings.MusicVolume = 1f;
        Play.Start(path);
        Assert.Equal(0.25f, Settings.SoundVolume);
        Assert.Equal(0.5f, Settings.MusicVolume);
        SettingsButton settings = Object.FindObjectOfType<SettingsButton>();
        Assert.Equal(0.25f, ((UnityEngine.UI.Slider)Wiring.Get(settings, "_soundSlider")).value);
        Assert.Equal(0.5f, ((UnityEngine.UI.Slider)Wiring.Get(settings, "_musicSlider")).value);
        // A click sound, and the profile's music once faded in.
        Play.Do("wait 2", "click SettingsButton.OnClick", "click TopPanel.OnAvatarClick", "wait 3");
        AudioSource[] sources = Object.FindObjectOfType<AudioManager>().GetComponents<AudioSource>();
        // The first AudioSource on the AudioManager carries the sound volume and the second the
        // music volume.
        Assert.Equal(0.25f, sources[0].volume);
        Assert.Equal(0.5f, sources[1].volume);
        // Back and in again at once: the stop's fade does not end the reopened profile's music.
        Play.Do("click ScrProfile.OnBackButtonClick", "click TopPanel.OnAvatarClick", "wait 3");
        // The music source must still be playing three seconds after the quick return.
        Assert.True(sources[1].isPlaying);
    }

    [Fact]
    public void QuitAsksFirstThenEndsTheProgram()
    {
        Play.StartAtMenu();
        Play.Do("click ScrMain.OnBack", "wait 1");
        // Leaving the menu only asks; the program is not told to quit until the popup is accepted.
        Assert.False(EngineHost.QuitRequested);
        Play.Do("click InfoPopup.OnAccept");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void CreditsOpenTheTermsOfUseAndThePrivacyPolicyEachAtItsOwnPage()
    {
        Play.StartAtMenu();
        // Each credits button asks through a popup before opening its page, and the log records
        // each opened address.
        Play.Do("click TopPanel.OnInfoClick", "wait 1", "click ScrInfo#0._rulesBtn", "click InfoPopup.OnAccept");
        Assert.Contains("OpenURL: http://telronia.example/terms/", Play.Log);
        Play.Do("click ScrInfo#0._policyBtn", "click InfoPopup.OnAccept");
        Assert.Contains("OpenURL: http://telronia.example/privacy/", Play.Log);
    }
}
