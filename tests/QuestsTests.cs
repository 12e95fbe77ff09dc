/*
 * Checks quest progress and the reward box end to end through the Play harness. Each test starts
 * at the menu, may write quest progress with PlayFabManager.UpdateChallengeProgress, and may play
 * a seeded skirmish. It then matches text in the Play.Screen dump and reads the current profile.
 * SetQuestProgress reads the profile's quests, so it can only run after Play.StartAtMenu.
 */
using Xunit;

public class QuestsTests
{
    // Through the game's own progress call: every quest complete but the quick-game one, a win short.
    private static void SetQuestProgress()
    {
        foreach (Quest q in ProfileManager.GetCurrentProfile().CurrentQuests)
        {
            // A quick-match quest with cap 5 gets 4, so the single win later in the test brings it
            // to 5/5. Every other quest is written at its cap.
            int progress = q.QuestType == QuestType.WIN_QUICK_MATCH ? q.cap - 1 : q.cap;
            // A new Quest keeps the original type, requirements and cap, so only currProgress
            // differs from the profile's entry.
            PlayFabManager.Instance.UpdateChallengeProgress(new Quest { type = q.type, requirements = q.requirements, cap = q.cap, currProgress = progress }, null);
        }
        PlayFabManager.Instance.GetPlayerInfo(null);
        Play.Do("wait 1");
    }

    [Fact]
    public void AQuickGameWinCompletesAQuestThatFillsTheRewardBox()
    {
        Play.StartAtMenu();
        Assert.Contains(ProfileManager.GetCurrentProfile().CurrentQuests, q => q.QuestType == QuestType.WIN_QUICK_MATCH);
        SetQuestProgress();
        // The first quest panel is clicked twice before the screen is read. The reward box then
        // stands at 2/3, and the win below must lift it to 3/3.
        Play.Do("click TopPanel.OnQuestsClick", "wait 1", "click QuestPanel#0.onClick", "wait 1", "click QuestPanel#0.onClick", "wait 1");
        string screen = Play.Screen();
        Assert.Contains("_progressText: 4/5", screen);
        Assert.Contains("_rewardProgressText: 2/3", screen);

        Play.Do("click ScrQuests.OnBack", "wait 1");
        // Seed 3 makes the skirmish end in a win, which the next assertion requires.
        Play.SeedMatch(3);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 5", "click TopPanel.OnQuestsClick", "wait 1");
        Assert.Contains("_progressText: 5/5", Play.Screen());

        Play.Do("click QuestPanel#0.onClick", "wait 1");
        Assert.Contains("_rewardProgressText: 3/3", Play.Screen());
        // Balances are read just before collecting, so the grant is checked as a difference:
        // silver plus 300 and gold plus 2.
        uint silver = ProfileManager.GetCurrentProfile().SilverCoins;
        uint gold = ProfileManager.GetCurrentProfile().GoldCoins;
        Play.Do("click ScrQuests._rewardButton", "wait 4");
        screen = Play.Screen();
        Assert.Contains("Body: + 300", screen);
        Play.Do("click GrantPopup._exitButton", "click GrantPopup._exitButton", "wait 3");
        screen = Play.Screen();
        Assert.Contains("SilverCoins: " + (silver + 300), screen);
        Assert.Contains("GoldCoins: " + (gold + 2), screen);
    }

    [Fact]
    public void ANewQuestCountdownOfMoreThanADayGoesOnPastTheDay()
    {
        Play.StartAtMenu();
        SetQuestProgress();
        Play.Do("click TopPanel.OnQuestsClick", "wait 1", "click QuestPanel#0.onClick", "wait 1", "click ScrQuests.OnBack", "wait 1");
        // As the title answers a recharge a day and two seconds away.
        ProfileManager.GetCurrentProfile().Currencies[CurrencyType.QuestsCap].RechargeTime = Loader.Instance.GetCurrentDateTime().AddDays(1).AddSeconds(2);
        Play.Do("click TopPanel.OnQuestsClick", "wait 5");
        // Three seconds pass before the recharge is set and five after it. One day and two seconds
        // minus those five is about 23:59:57, and the check stops before the last digit.
        Assert.Contains("_title: NEW CHALLENGE IN 23:59:5", Play.Screen());
        Assert.DoesNotContain("@AddQuest", Play.Log);
    }

    [Fact]
    public void AWinAfterALostStreakStartsTheStreakQuestOver()
    {
        // 2/3 on a streak of 0, as after two wins and a loss.
        Play.StartAtMenu();
        // Find returns null when the profile has no MAKE_STREAK quest, and the next line would
        // then fail on streak.type.
        Quest streak = ProfileManager.GetCurrentProfile().CurrentQuests.Find(q => q.QuestType == QuestType.MAKE_STREAK);
        PlayFabManager.Instance.UpdateChallengeProgress(new Quest { type = streak.type, requirements = streak.requirements, cap = streak.cap, currProgress = 2 }, null);
        Play.Do("wait 1");
        Play.SeedMatch(2);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        Assert.Equal(GameResult.Won, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 5", "click TopPanel.OnQuestsClick", "wait 1");
        // Added to the written 2, the win would give 3/3. The expected 1/3 shows the count
        // starting again from this win.
        Assert.Contains("_progressText: 1/3", Play.Screen());
    }

    [Fact]
    public void ALostGameMovesNoQuestAndAnOpenQuestCannotBeCollected()
    {
        Play.StartAtMenu();
        Play.SeedMatch(1);
        Play.Do("click ScrMain.OnSkirmish", "wait 10");
        Assert.Equal(GameResult.Lost, Play.PlayMatchToEnd());
        Play.Do("click ScrWinner.OnHomeClick", "wait 5", "click TopPanel.OnQuestsClick", "wait 1");
        string screen = Play.Screen();
        Assert.DoesNotContain("_progressText: 1/", screen);
        // Play.Do returns its result text. After a loss, neither the first quest panel nor the
        // reward button can be clicked.
        Assert.StartsWith("error: no button", Play.Do("click QuestPanel#0.onClick"));
        Assert.StartsWith("error: no button", Play.Do("click ScrQuests._rewardButton"));
    }
}
