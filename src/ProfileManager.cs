/*
 * Player profile model and the static holder that persists it. ProfileManager keeps one current
 * Profile: CreateProfile or LoadCurrentProfile sets it, GetCurrentProfile reads it, and
 * SaveCurrentProfile writes it with BinaryFormatter to playerData.dat under
 * Application.persistentDataPath. Profile and its helper types are marked Serializable so that
 * this formatter can store them. Profile's mutators change values in place with few checks, so
 * callers test first with CanPay, HasQuest and similar before paying or touching quests. Level and
 * experience convert through a power curve with base 40 and exponent 1.6.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class ProfileStatistics
{
    public ProfileStatistics()
    {
        Debug.Log("New profile statistics");
    }

    public ProfileStatistics(int won, int matchCount, int lastWinStreak)
    {
        Won = won;
        MatchCount = matchCount;
        LastWinStreak = lastWinStreak;
    }

    /// <summary>
    /// The internal setters let Profile.AddMatchStatistics update these counts.
    /// </summary>
    public int Won { get; internal set; }
    public int MatchCount { get; internal set; }
    public int LastWinStreak { get; internal set; }
}

[Serializable]
public class Currency
{
    public int Count;
    public DateTime RechargeTime;
    public int RechargeMax;

    public Currency(int count, DateTime rechargeTime, int rechargeMax)
    {
        this.Count = count;
        this.RechargeTime = rechargeTime;
        this.RechargeMax = rechargeMax;
    }
}

[Serializable]
public class Progress
{
    public int CurrProgress;
    public int Cap;

    public Progress()
    {
    }

    public Progress(int currProgress, int cap)
    {
        this.CurrProgress = currProgress;
        Cap = cap;
    }

    /// <summary>
    /// Increments without comparing against Cap.
    /// </summary>
    public void UpdateProgress()
    {
        CurrProgress++;
    }
}

[Serializable]
public class DeckProgress
{
    public DeckPreset Preset;
    public Progress Progress; 

    public DeckProgress(DeckPreset preset, Progress progress)
    {
        Preset = preset;
        // Copies the fields into a new Progress, so later changes to the argument do not affect
        // this entry.
        Progress = new Progress(progress.CurrProgress, progress.Cap);
    }

    public void UpdateProgress()
    {
        Progress.UpdateProgress();
    }
}

[Serializable]
public class Profile
{
    // identifiers
    private string DisplayName;

    /// <summary>
    /// stat must not be null, because DebugProfile reads Statistics.MatchCount before the
    /// constructor returns.
    /// </summary>
    public Profile(string playerId, string name, string userName, int xp,
        ProfileStatistics stat, int adsViewed, List<Quest> quests, QuestsReward questReward, 
        uint silverCoins, uint goldCoins, Currency questsCap, Currency lives, uint lifeSaver, Currency adCurrency, Currency campaignCap, CampaignObject campaign, bool fbLinked)
    {
        PlayerId = playerId;
        DisplayName = name;
        UserName = userName;

        GoldCoins = goldCoins;
        SilverCoins = silverCoins;

        Exp = xp;

        AdsViewed = adsViewed;

        Statistics = stat;
        QuestsReward =  questReward;
        // Every new profile starts on the Default deck, whatever the arguments.
        CurrentDeck = DeckPreset.Default;

        CurrentQuests = quests;
        CurrentCampaign = campaign;

        // Only the four keys set below exist, since Gold and Silver live in GoldCoins and
        // SilverCoins; the Currency helpers therefore need Ads, Lives, CampaignCap or QuestsCap.
        Currencies = new Dictionary<CurrencyType, Currency>();

        FacebookLinked = fbLinked;


        //Default booster setup
        Boosters = new List<Booster>();
        // Each new profile starts with four Peek and four Skip boosters.
        Boosters.Add(new Booster(BoosterType.Peek, 4));
        Boosters.Add(new Booster(BoosterType.Skip, 4));

        Currencies[CurrencyType.Ads] = adCurrency;
        Currencies[CurrencyType.Lives] = lives;
        Currencies[CurrencyType.CampaignCap] = campaignCap;
        Currencies[CurrencyType.QuestsCap] = questsCap;

        LifeSaver = lifeSaver;

        Avatar = new PlayerAvatar();
        DebugProfile();

        // The property is still null on a fresh object, so every new profile gets Default deck
        // progress at 4 of 4.
        if (DeckProgress == null)
        {
            List<DeckProgress> defaultProgress = new List<DeckProgress>();
            defaultProgress.Add(new DeckProgress(DeckPreset.Default, new Progress(4,4)));
            DeckProgress = defaultProgress;

        }
    }

    public string PlayerId { get; private set; }
    public string UserName { get; private set; }
    public PlayerAvatar Avatar { get; private set; }

    public uint GoldCoins { get; private set; }
    public uint SilverCoins { get; private set; }
    public uint LifeSaver { get; private set; }
    public int Exp { get; private set; }
    public CampaignObject CurrentCampaign { get; private set; }
    /// <summary>
    /// Null until AddCostumeProgress first runs.
    /// </summary>
    public List<CostumePreset> CostumeProgress { get; private set; }
    public List<DeckProgress> DeckProgress { get; private set; }
    public ProfileStatistics Statistics { get; internal set; }

    public int ChallangesCurrency { get; private set; }

    public List<Quest> CurrentQuests { get; private set; }
    public DeckPreset CurrentDeck { get; private set; }

    public int AdsViewed { get; private set; }
    public Dictionary<CurrencyType, Currency> Currencies { get; private set; }
    public QuestsReward QuestsReward { get; private set; }

    public List<Booster> Boosters { get; private set; }
    public bool FacebookLinked { get; private set; }
   
    /// <summary>
    /// Falls back to UIStrings.DEFAULT_PLAYER_NAME when the display name is null or empty.
    /// </summary>
    public string GetPlayerName()
    {
        if (HasDisplayName())
        {
            return DisplayName;
        }
        else
        {
            return UIStrings.DEFAULT_PLAYER_NAME;
        }
    }

    public bool HasDisplayName()
    {
        return !string.IsNullOrEmpty(DisplayName);
    }

    public bool HasUserName()
    {
        return !string.IsNullOrEmpty(UserName);
    }

    public void DebugProfile()
    {
        Debug.Log($"name: {DisplayName}, gold: {GoldCoins}, silver: {SilverCoins}, exp: {Exp}, stat: {Statistics.MatchCount}");
    }


    public void UseBooster(BoosterType type)
    {
        // Decrements the first booster of this type; that type must be present, and the amount has
        // no floor at zero.
        Boosters.Find(x => x.type == type).amount--;
    }

    public void AppendAvatar(CostumePreset hair, CostumePreset eyes, CostumePreset mouth, CostumePreset glass, CostumePreset face)
    {
        Avatar = new PlayerAvatar(hair, eyes, mouth, glass, face);
    }

    public void AppendAvatar(PlayerAvatar avatar)
    {
        // Copies the five parts into a new avatar, so the profile does not share the caller's
        // object.
        Avatar = new PlayerAvatar(avatar.Hair, avatar.Eyes, avatar.Mouth, avatar.Glass, avatar.Face);
    }

    public void CreateNewAvatar()
    {
        Avatar = new PlayerAvatar();
    }

    public void AppendDisplayName(string name)
    {
        DisplayName = name;
    }

    public void AppendUsername(string name)
    {
        UserName = name;
    }
    
    /// <summary>
    /// Types other than Gold and Silver are ignored.
    /// </summary>
    public void AddCoins(CurrencyType type, uint amount)
    {
        if (type == CurrencyType.Gold)
        {
            GoldCoins += amount;
        }
        else if (type == CurrencyType.Silver)
        {
            SilverCoins += amount;
        }
    }
    public void AddExperiencePoints(int amount)
    {
        Exp += amount;
    }

    public void AddMatchStatistics(LocalStatistics localStatistics)
    {
        // A win extends the streak and a loss resets it, so a streak of 3 becomes 4 on a win or 0
        // on a loss; either way the match score is added to experience.
        Statistics.MatchCount++;
        if (localStatistics.Won)
        {
            Statistics.Won++;
            Statistics.LastWinStreak++;
        }
        else
        {
            Statistics.LastWinStreak = 0;
        }
        Exp += localStatistics.Score;
    }

    public void UpdateQuestProgress(QuestType quest)
    {
        // All the quest helpers act on the first quest of the given type and expect one to exist;
        // HasQuest tests for that.
        CurrentQuests.Find(x => x.QuestType == quest).currProgress++;
    }

    public void RestartQuestProgress(QuestType quest)
    {
        CurrentQuests.Find(x => x.QuestType == quest).currProgress = 0;
    }

    public void UpdateQuests(List<Quest> quests)
    {
        CurrentQuests = quests;
    }

    public void UpdateReward(QuestsReward reward)
    {
        QuestsReward = reward;
    }

    public int GetQuestCap(QuestType quest)
    {
        return CurrentQuests.Find(x => x.QuestType == quest).cap;
    }

    public int GetQuestRequirement(QuestType quest)
    {
        return CurrentQuests.Find(x => x.QuestType == quest).requirements;
    }

    /// <summary>
    /// Deducts with no balance check, since CanPay is the test for that; types other than Silver
    /// and Gold are ignored.
    /// </summary>
    public void Pay(CurrencyType type, uint cost)
    {
        switch (type)
        {
            case CurrencyType.Silver:
                SilverCoins -= cost;
                break;
            case CurrencyType.Gold:
                GoldCoins -= cost;
                break;
        }
    }

    public void AddLifeSaver()
    {
        LifeSaver++;
    }

    public void UseLifesaver()
    {
        LifeSaver--;
    }

    /// <summary>
    /// Compares the requested amount with the unsigned balance, and only Gold and Silver can return
    /// true. Example: with 50 gold, an i of 50 gives true and 51 gives false.
    /// </summary>
    public bool CanPay(CurrencyType type, int i)
    {
        if (type == CurrencyType.Gold)
        {
            return i <= GoldCoins;
        }
        else if (type == CurrencyType.Silver)
        {
            return i <= SilverCoins;
        }

        return false;
    }


    //---------------------------------------------------------------------
    // Quests
    //---------------------------------------------------------------------
    public bool HasQuest(QuestType type)
    {
        // False when the list is null or empty.
        return CurrentQuests != null && CurrentQuests.Count > 0 && CurrentQuests.Any(x => x.QuestType == type);
    }

    //---------------------------------------------------------------------
    // Costume
    //---------------------------------------------------------------------
    public bool AddCostumeProgress(CostumePreset preset)
    {
        // Returns true only when the preset was not yet recorded, so no preset is stored twice.
        bool added = false;
        if (CostumeProgress == null)
        {
            CostumeProgress = new List<CostumePreset>();
        }

        if (!CostumeProgress.Contains(preset))
        {
            CostumeProgress.Add(preset);
            added = true;
        }

        return added;
    }

    public void AddDeckProgress(DeckPreset preset, Progress progress)
    {
        if(DeckProgress == null)
        {
            DeckProgress = new List<DeckProgress>();
        }

        // No duplicate check here: adding the same preset twice stores two entries.
        DeckProgress.Add(new DeckProgress(preset, progress));
    }

    //---------------------------------------------------------------------
    // Deck
    //---------------------------------------------------------------------

    public void SetCurrentDeck(DeckPreset deck)
    {
        CurrentDeck = deck;
    }

    //---------------------------------------------------------------------
    // Lvl
    //---------------------------------------------------------------------
    public int GetLevel()
    {
        return ProfileManager.ConvertExpToLevel(Exp);
    }

    public void UpdateCampaignProgress(int progress)
    {
        // Overwrites the stored progress rather than adding to it, and CurrentCampaign must not be
        // null.
        CurrentCampaign.currProgress = progress;
    }
    
    public void SubstractCurrency(CurrencyType type)
    {
        // Stops at zero instead of going negative.
        if (Currencies[type].Count > 0)
        {
            Currencies[type].Count--;
        }
    }
    
    public void AddCurrency(CurrencyType type)
    {
        Currencies[type].Count++;
    }
    
    public void AppendCurrency(CurrencyType type, int amount, DateTime rechargeTime, int rechargeMax = 0)
    {
        // Replaces all three values on the existing Currency object, so the type key must already
        // exist.
        Currencies[type].Count = amount;
        Currencies[type].RechargeTime = rechargeTime;
        Currencies[type].RechargeMax = rechargeMax;
    }

    public void LinkFbAccount()
    {
        FacebookLinked = true;
    }
    
    public void UnlinkFbAccount()
    {
        FacebookLinked = false;
    }
}

public static class ProfileManager
{
    /// <summary>
    /// Null until CreateProfile or a successful LoadCurrentProfile; ClearCurrentProfile and a
    /// failed load both reset it.
    /// </summary>
    private static Profile _currentProfile;
    private const int baseXp = 40;
    private const float multiplier = 1.6f;

    public static Profile GetCurrentProfile()
    {
        return _currentProfile;
    }

    /// <summary>
    /// Serializes the current profile to a file.
    /// </summary>
    /// <param name="filename"></param>
    private static void SaveData(string filename)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create truncates any existing file, so each save fully replaces the previous one.
        FileStream file = File.Create(Path.Combine(Application.persistentDataPath, filename));
        bf.Serialize(file, _currentProfile);
        file.Close();
    }

    /// <summary>
    /// Invokes SaveData with default filename.
    /// </summary>
    public static void SaveCurrentProfile()
    {
        SaveData("playerData.dat");
    }

    /// <summary>
    /// Loads from serialized file.
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    private static Profile LoadData(string filename)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // Gives null both when the file is missing and when deserialization throws, in which case
        // the exception is logged.
        if (File.Exists(Path.Combine(Application.persistentDataPath, filename)))
        {
            using (FileStream file = new FileStream(Path.Combine(Application.persistentDataPath, filename), FileMode.Open))
            {
                try
                {
                    // Sets the current profile directly as well as returning it.
                    _currentProfile = (Profile) bf.Deserialize(file);
                    file.Close();
                    return _currentProfile;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Invokes LoadData with default filename.
    /// </summary>
    /// <returns></returns>
    public static bool LoadCurrentProfile()
    {
        // Because the result is assigned here, a missing or failed load leaves no current profile,
        // even if one was set before.
        _currentProfile = LoadData("playerData.dat");
        return !(_currentProfile == null);
    }

    /// <summary>
    /// Deletes the data.
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static bool DeleteData(string filename)
    {
        string filePath = Path.Combine(Application.persistentDataPath, filename);
        // Returns true only when there was a file to delete.
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
            RefreshEditorProjectWindow();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Deletes the current profile.
    /// </summary>
    public static void DeleteCurrentProfile()
    {
        // This path is already rooted, and Path.Combine returns a rooted second argument
        // unchanged, so DeleteData resolves the same file.
        string filePath = Path.Combine(Application.persistentDataPath, "playerData.dat");
        DeleteData(filePath);
    }

    private static void RefreshEditorProjectWindow()
    {
    }

    public static void ClearCurrentProfile()
    {
        // Clears only the in-memory profile; the saved file stays.
        _currentProfile = null;
    }

    public static void AppendAvatar(CostumePreset hair, CostumePreset eyes, CostumePreset mouth, CostumePreset glass, CostumePreset face)
    {
        // Needs a current profile to be set.
        _currentProfile.AppendAvatar(hair, eyes, mouth, glass, face);
    }

    public static CostumePreset GetDefaultCostume()
    {
        return CostumePreset.Man00;
    }

    public static PlayerAvatar GetRandomAvatar()
    {
        // Random.Range with int arguments excludes the upper bound, so each part is chosen
        // independently from preset indices 0 to Count - 1.
        CostumePreset hair = (CostumePreset) UnityEngine.Random.Range(0, (int) CostumePreset.Count);
        CostumePreset eyes = (CostumePreset) UnityEngine.Random.Range(0, (int) CostumePreset.Count);
        CostumePreset mouth = (CostumePreset) UnityEngine.Random.Range(0, (int) CostumePreset.Count);
        CostumePreset glass = (CostumePreset) UnityEngine.Random.Range(0, (int) CostumePreset.Count);
        CostumePreset face = (CostumePreset) UnityEngine.Random.Range(0, (int) CostumePreset.Count);
        return new PlayerAvatar(hair, eyes, mouth, glass, face);
    }

    public static bool ValidateProfile(Profile profile)
    {
        for (int i = 0; i < 5; i++)
        {
        }

        return true;
    }

    public static int ConvertExpToLevel(int xp)
    {
        // The level is (xp / 40) raised to 1 / 1.6, then truncated. Example: 400 xp gives
        // 10^0.625, about 4.2, which is level 4.
        return (int) Mathf.Pow(xp / (float) baseXp, 1 / multiplier);
    }

    public static int ConvertLvToExp(int lv)
    {
        // The inverse curve: 40 times lv to the power 1.6, truncated. Example: level 4 gives 40 ×
        // 9.19, about 367.
        return (int)(baseXp * Mathf.Pow(lv, multiplier));
    }

    public static void CreateProfile(Profile profile)
    {
        // Replaces the profile in memory only; SaveCurrentProfile writes it to disk.
        _currentProfile = profile;
    }
}
