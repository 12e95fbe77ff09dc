/*
 * Walks the tutorial by watching the screen. Until polls Play.Screen, running the engine a quarter
 * second at a time until a text appears or time runs out, and Tip, Next, Drop and MyTurn are built
 * on it. Each helper waits for its tip or card before acting, so calls must follow the tutorial's
 * own order. ToFreePlay starts on a new data path, can switch to Makao, seeds UnityEngine.Random
 * and steps through every scripted tip.
 */
using System;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    // Runs frames until the screen shows the text.
    private static void Until(string text, float maxSeconds = 30f)
    {
        float end = Time.time + maxSeconds;
        // The screen is checked before each Run, so a text already shown returns without running a
        // frame.
        while (!Play.Screen().Contains(text))
        {
            Assert.True(Time.time < end, "never shown: " + text);
            EngineHost.Run(0.25f);
        }
    }

    private static void Tip(string title)
    {
        Until("<b>" + title + "</b>");
    }

    private static void Next(string title)
    {
        Tip(title);
        Play.Do("click GameTutorialManager.OnNextClick");
    }

    private static void Drop(Rank rank, Suit suit)
    {
        // Waiting for the card on the pile means a refused play ends in Until's timeout rather
        // than passing.
        Until("Panel0/Hand/" + rank + "_" + suit);
        Play.Do("play " + rank + " " + suit);
        Until("DiscardPile/" + rank + "_" + suit);
    }

    private static void MyTurn()
    {
        Until("MessageBoxTool/text: " + UIStrings.GAME_PUT_OR_GET);
    }

    // The scripted part of the tutorial, up to the tip that leaves the player on his own.
    private static void ToFreePlay(RulesType rules)
    {
        string dataPath = Play.NewDataPath();
        EngineHost.DataPath = dataPath;
        EngineHost.Reset();
        if (rules == RulesType.Makao)
        {
            // Only Makao needs the CURRENT_RULES preference. It is written after the reset and
            // before Play.Start, and the rules check after the start confirms it took effect.
            PlayerPrefs.SetString("CURRENT_RULES", SystemLanguage.Polish.ToString());
        }
        Play.Start(dataPath);
        // Seeding with 3 right after the start makes later random draws repeat from run to run.
        UnityEngine.Random.InitState(3);
        Assert.Equal(rules, GameRulesController.GetCurrentGameRules()._rulesType);

        Next(UIStrings.TUTORIAL_INTRODUCTION_TITLE);
        Next(UIStrings.TUTORIAL_SORT_TITLE);
        Next(UIStrings.TUTORIAL_PANEL_TITLE);
        Tip(UIStrings.TUTORIAL_DISCARD_TITLE);
        Drop(Rank.TEN, Suit.CLUB);

        Tip(UIStrings.TUTORIAL_TIP_TITLE);
        Drop(Rank.JACK, Suit.SPADE);
        Tip(UIStrings.TUTORIAL_DEMAND_TITLE);
        // The demanded rank is six, matching the two sixes the player drops later in the script.
        Play.Do("click RankDemandPanel.OnDemandClick SIX", "click UIManager.OnAcceptButtonClick");
        Next(UIStrings.TUTORIAL_CLEAR_TITLE);
        Next(UIStrings.TUTORIAL_DRAW_TITLE);

        Next(UIStrings.TUTORIAL_ICON_TITLE);
        Tip(UIStrings.TUTORIAL_TAKE_TITLE);
        Play.Do("click UIManager.OnGetCardClick");
        Next(UIStrings.TUTORIAL_ACCEPT_TITLE);
        // Accepting waits until the player's counter shows 8 cards after the take.
        Until("Panel0/CardsCounter: 8");
        Play.Do("click UIManager.OnAcceptButtonClick");

        Next(UIStrings.TUTORIAL_SCROLLING_TITLE);
        MyTurn();
        Drop(Rank.SIX, Suit.DIAMOND);
        Tip(UIStrings.TUTORIAL_COMBINE_TITLE);
        Drop(Rank.SIX, Suit.SPADE);
        Next(UIStrings.TUTORIAL_REVERSE_TITLE);
        Next(UIStrings.TUTORIAL_BLOCK_TITLE);
        Next(UIStrings.TUTORIAL_FREE_TITLE);
        MyTurn();
    }

    [Theory]
    [InlineData(RulesType.CrazyEights, Rank.EIGHT)]
    [InlineData(RulesType.Makao, Rank.QUEEN)]
    public void TheTutorialPlaysToItsResultAndBackToTheMenu(RulesType rules, Rank wild)
    {
        // On his own, the player draws for the four of diamonds, then plays the fours, the nines, the
        // reversing king, and the wild card last.
        ToFreePlay(rules);
        // One take brings 4♦ into the hand, and the accept ends the take before the fours are
        // laid.
        Play.Do("click UIManager.OnGetCardClick");
        Until("Panel0/Hand/FOUR_DIAMOND");
        Play.Do("click UIManager.OnAcceptButtonClick");
        MyTurn();
        Drop(Rank.FOUR, Suit.DIAMOND);
        Drop(Rank.FOUR, Suit.CLUB);
        Drop(Rank.FOUR, Suit.HEART);
        MyTurn();
        Drop(Rank.NINE, Suit.HEART);
        Drop(Rank.NINE, Suit.SPADE);
        MyTurn();
        Drop(Rank.KING, Suit.SPADE);
        Next(UIStrings.TUTORIAL_LIFELINE_TITLE);
        // The wild card is the eight for Crazy Eights and the queen for Makao, as the InlineData
        // pairs give.
        Drop(wild, Suit.HEART);
        Next(UIStrings.TUTORIAL_FINISH_TITLE);

        Until("ScrWinner/_resultText");
        // The player finishes second, and the board separates place and name with a tab.
        Assert.Contains("Nick: 2\tPlayer", Play.Screen());
        Play.Do("click ScrWinner.OnHomeClick");
        Until("screen: Main");
        Assert.True(PlayerPrefs.HasKey("TUTORIAL_COMPLETED"));
        Assert.Equal(1, ProfileManager.GetCurrentProfile().Statistics.MatchCount);
    }

    [Fact]
    public void ACardTheStepDoesNotAskForStaysInTheHand()
    {
        Play.Start();
        Next(UIStrings.TUTORIAL_INTRODUCTION_TITLE);
        Next(UIStrings.TUTORIAL_SORT_TITLE);
        Next(UIStrings.TUTORIAL_PANEL_TITLE);
        Tip(UIStrings.TUTORIAL_DISCARD_TITLE);
        // A card the step does not ask for gives an empty result and stays in the hand. A card not
        // held gives an error text instead.
        Assert.Equal(string.Empty, Play.Do("play EIGHT HEART"));
        string screen = Play.Screen();
        Assert.Contains("Panel0/Hand/EIGHT_HEART", screen);
        Assert.DoesNotContain("DiscardPile/EIGHT_HEART", screen);
        Assert.Equal("error: no ACE SPADE in the hand", Play.Do("play ACE SPADE"));
        Drop(Rank.TEN, Suit.CLUB);
    }

    [Fact]
    public void OffItsScriptedLineTheCpusDrawAndTheTutorialReachesItsResult()
    {
        // The nines instead of a draw: the CPUs' scripted cards run out.
        ToFreePlay(RulesType.CrazyEights);
        Drop(Rank.NINE, Suit.SPADE);
        Drop(Rank.NINE, Suit.HEART);
        // The player plays on until the last-card tip of round 8 waits for him.
        Assert.Throws<TimeoutException>(() => Play.PlayMatchToEnd(60));
        // The second CPU played its last scripted card in round 5 and drew in rounds 6 and 7.
        Assert.Contains("Panel2/CardsCounter: 5", Play.Screen());
        Next(UIStrings.TUTORIAL_LIFELINE_TITLE);
        // Once the lifeline tip is dismissed, the match plays out with the default limit, and the
        // log must then show no exception.
        Play.PlayMatchToEnd();
        Play.Do("click ScrWinner.OnHomeClick");
        Until("screen: Main");
        Assert.DoesNotContain("Exception", Play.Log);
    }

    [Fact]
    public void ASkippedTutorialCountsALostMatchAndIsNotOfferedAgain()
    {
        string dataPath = Play.Start();
        Tip(UIStrings.TUTORIAL_INTRODUCTION_TITLE);
        // Skipping asks for confirmation. Accepting counts one match, and a restart from the same
        // path opens the main menu directly.
        Play.Do("click GameTutorialManager.OnSkipClick");
        Assert.Contains("_body: " + UIStrings.FINISH_TUTORIAL_CONFIRM, Play.Screen());

        Play.Do("click InfoPopup.OnAccept");
        Until("screen: Main");
        Assert.Equal(1, ProfileManager.GetCurrentProfile().Statistics.MatchCount);

        Play.Start(dataPath);
        Assert.Contains("screen: Main", Play.Screen());
    }

    [Fact]
    public void TheHelpScreenOffersTheTutorialAgain()
    {
        Play.StartAtMenu();
        // Opening help and leaving it offers the tutorial, and accepting starts it with 8♥ in the
        // hand.
        Play.Do("click ScrMain.OnRulesClick", "click ScrHelp.OnBack");
        Assert.Contains("_body: " + UIStrings.WANNA_PLAY_TUTORIAL, Play.Screen());

        Play.Do("click InfoPopup.OnAccept");
        Tip(UIStrings.TUTORIAL_INTRODUCTION_TITLE);
        Assert.Contains("Panel0/Hand/EIGHT_HEART", Play.Screen());
    }
}
