/*
 * Checks the profile screen's avatar and deck editing, and what is saved from it. Profile and
 * ProfileHair read the shown ScrProfile and its avatar each time they are used, and ShownPart
 * takes a part's preset from an avatar's image containers. WinKingdomDeck runs the match-end cloud
 * script so that a deck becomes owned before a restart. The tests follow edits from the buttons to
 * the stored profile, the top panel's avatar and a later restart.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class ProfileTests
{
    private static ScrProfile Profile => Object.FindObjectOfType<ScrProfile>();

    /// <summary>
    /// Find returns null when the avatar has no container for the part, and reading Preset then
    /// throws.
    /// </summary>
    private static CostumePreset ShownPart(AvatarController avatar, CostumePart part)
    {
        return avatar.ImageContainers.Find(c => c.Type == part).Preset;
    }

    private static CostumePreset ProfileHair => ShownPart((AvatarController)Wiring.Get(Profile, "Avatar"), CostumePart.Hair);

    // The Kingdom deck's four cards won, as a match end would send them.
    private static void WinKingdomDeck()
    {
        // The cloud script gets a deck reward at progress 4 of a cap of 4, so the Kingdom deck is
        // full.
        var request = new ExecuteCloudScriptRequest
        {
            FunctionName = "onMatchEnd",
            FunctionParameter = new { deckReward = new[] { new { Preset = "Kingdom", Progress = new { CurrProgress = 4, Cap = 4 } } } }
        };
        // An error from the cloud call throws in the callback; the one-second wait gives the
        // reward time to arrive.
        PlayFabClientAPI.ExecuteCloudScript(request, r => { }, e => throw new System.Exception(e.ErrorMessage));
        Play.Do("wait 1");
    }

    [Fact]
    public void AChangedPartAndDeckAreSavedAndKeptThroughARestartAndALaterSave()
    {
        string data = Play.StartAtMenu();
        WinKingdomDeck();
        // The restart on the same folder loads the profile with the won deck.
        Play.Start(data);

        // Next on the part selected on opening, the hair, moves it from the stored Man00 to
        // Woman00.
        Play.Do("click TopPanel.OnAvatarClick", "wait 1", "click ScrProfile.OnNext");
        Assert.Equal(CostumePreset.Woman00, ProfileHair);
        Play.Do("click ScrProfile.OnClickCards true", "wait 1", "click DeckPanel#1.OnDeckClick");
        // Picking the deck leaves the save button on, and saving returns to the main screen.
        Assert.True(Profile.NextButton.interactable);
        Play.Do("click ScrProfile.OnNextButtonClick", "wait 2");

        Assert.Contains("screen: Main", Play.Screen());
        // The top panel's avatar takes the new hair without a restart.
        Assert.Equal(CostumePreset.Woman00, ShownPart(TopPanel.Instance.Avatar, CostumePart.Hair));

        Play.Start(data);
        Assert.Equal(CostumePreset.Woman00, ProfileManager.GetCurrentProfile().Avatar.Hair);
        // Eyes were not edited and keep Man00.
        Assert.Equal(CostumePreset.Man00, ProfileManager.GetCurrentProfile().Avatar.Eyes);
        Assert.Equal(DeckPreset.Kingdom, ProfileManager.GetCurrentProfile().CurrentDeck);
        Assert.Equal(CostumePreset.Woman00, ShownPart(TopPanel.Instance.Avatar, CostumePart.Hair));
        Play.Do("click TopPanel.OnAvatarClick", "wait 1");
        Assert.Equal(CostumePreset.Woman00, ProfileHair);

        // Saving only another part keeps the deck.
        Play.Do("click ScrProfile.OnNext", "click ScrProfile.OnNextButtonClick", "wait 2");
        // The hair changes again while the deck stays Kingdom.
        Assert.NotEqual(CostumePreset.Woman00, ProfileManager.GetCurrentProfile().Avatar.Hair);
        Assert.Equal(DeckPreset.Kingdom, ProfileManager.GetCurrentProfile().CurrentDeck);
    }

    [Fact]
    public void PartsCycleThroughOwnedCostumesOnlyAndSavingIsOffAtTheStoredAvatar()
    {
        Play.StartAtMenu();
        // Previous on the eyes goes from the stored Man00 to Woman00, and the hair stays Man00.
        Play.Do("click TopPanel.OnAvatarClick", "wait 1", "click ScrProfile.OnEyes true", "click ScrProfile.OnPrevious");
        Assert.Equal(CostumePreset.Woman00, ShownPart((AvatarController)Wiring.Get(Profile, "Avatar"), CostumePart.Eyes));
        Assert.Equal(CostumePreset.Man00, ProfileHair);
        Assert.True(Profile.NextButton.interactable);

        Play.Do("click ScrProfile.OnNext");
        Assert.Equal(CostumePreset.Man00, ShownPart((AvatarController)Wiring.Get(Profile, "Avatar"), CostumePart.Eyes));
        // Next brings the eyes back to Man00, which matches the stored avatar, so saving is
        // switched off.
        Assert.False(Profile.NextButton.interactable);
    }

    [Fact]
    public void LeavingWithAnUnsavedAvatarAsksFirstAndKeepsTheStoredOne()
    {
        Play.StartAtMenu();
        // The hair is changed and not saved, so leaving the screen asks first.
        Play.Do("click TopPanel.OnAvatarClick", "wait 1", "click ScrProfile.OnNext", "click ScrProfile.OnBackButtonClick");
        string screen = Play.Screen();
        Assert.Contains("screen: Profile", screen);
        Assert.Contains("PopUpManager/InfoPopup/_title: " + UIStrings.REJECT_AVATAR, screen);

        Play.Do("click InfoPopup.OnAccept", "wait 1");
        Assert.Contains("screen: Main", Play.Screen());
        // Accepting throws the change away, so both the profile and the top panel keep Man00.
        Assert.Equal(CostumePreset.Man00, ProfileManager.GetCurrentProfile().Avatar.Hair);
        Assert.Equal(CostumePreset.Man00, ShownPart(TopPanel.Instance.Avatar, CostumePart.Hair));
    }

    [Fact]
    public void AReopenedProfileEditsTheHairAgainAndOpensItsCardsTab()
    {
        Play.StartAtMenu();
        Play.Do("click TopPanel.OnAvatarClick", "wait 1", "click ScrProfile.OnClickCards true", "click ScrProfile.OnEyes true",
            "click ScrProfile.OnBackButtonClick", "wait 1");
        // The first visit left on the cards tab with the eyes selected. On reopening, the cards
        // tab is listed and Next still changes the hair, Man00 to Woman00.
        Play.Do("click TopPanel.OnAvatarClick", "wait 1", "click ScrProfile.OnClickCards true", "wait 1", "click ScrProfile.OnNext");
        Assert.Contains("CARDSContent/Content/DeckPanelPrefab(Clone)/", Play.Screen());
        Assert.Equal(CostumePreset.Woman00, ProfileHair);
    }

    [Fact]
    public void ALockedDeckCannotBeSelected()
    {
        Play.StartAtMenu();
        Play.Do("click TopPanel.OnAvatarClick", "wait 1", "click ScrProfile.OnClickCards true", "wait 1", "click DeckPanel#1.OnDeckClick");

        // Without a reward the second deck panel is locked, so clicking it does not turn saving
        // on.
        Assert.False(Object.FindObjectsOfType<DeckPanel>()[1].IsUnlocked());
        Assert.False(Profile.NextButton.interactable);
    }
}
