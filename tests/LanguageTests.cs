/*
 * Checks language setup: generated nicknames against the bad word filter, and language files
 * filling UIStrings.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LanguageTests
{
    [Fact]
    public void NamesAreGeneratedAndCheckedAgainstTheBadWordList()
    {
        EngineHost.Reset();
        GameManager.InitLanguage(SystemLanguage.English);
        BadWordFilter.Init();

        string name = RandomNickGenerator.GenerateName();
        Assert.False(string.IsNullOrEmpty(name));
        Assert.Equal(name.ToUpper(), name);
        Assert.False(BadWordFilter.CheckIfContainBadWord(name));
        Assert.True(BadWordFilter.CheckIfContainBadWord("My B a Stard Name"));
        Assert.False(BadWordFilter.CheckIfContainBadWord("Grumpy Lemon"));
    }

    [Fact]
    public void LanguageFileFillsTheTextsAndFallsBackToEnglishOnABrokenLine()
    {
        EngineHost.Reset();
        // A language resource holds one "KEY;text" line per text.
        EngineHost.RegisterResource("German", new TextAsset("BTN_PLAY;Spielen\nBTN_SHOP;Laden\n"));
        GameManager.InitLanguage(SystemLanguage.German);
        Assert.Equal("Spielen", UIStrings.BTN_PLAY);
        Assert.Equal("Laden", UIStrings.BTN_SHOP);

        // An unknown key in the file sends even the valid BTN_PLAY line back to the English text.
        EngineHost.RegisterResource("German", new TextAsset("BTN_PLAY;Spielen\nNO_SUCH_TEXT;Kaputt\n"));
        GameManager.InitLanguage(SystemLanguage.German);
        Assert.Equal("Play", UIStrings.BTN_PLAY);
    }
}
