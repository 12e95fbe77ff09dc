/*
 * Shows a weekly leaderboard screen with two toggle tabs: the top entries, and the entries around
 * the current player. A tab change stores the stat type and passes a fetch method to OnClickTab.
 * The fetch shows the loading indicator and asks PlayFabManager for entries, and ShowLeaderBoard
 * or OnGetLeaderboardError receives the reply. ShowLeaderBoard restarts the reset countdown,
 * rebuilds the rows inside the current tab's ScrollRect and scrolls after one frame. UIMenuManager
 * reads OnlyLoggedIn and ShowTopPanel before and while it shows this screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScrTop50 : ScrTab  {

    public LeaderboardItem LeaderBoardItemPrefab;
    public TextMeshProUGUI TimeLeftPanel;

    /// <summary>
    /// Holds the row objects made by the last ShowLeaderBoard call; it is null before the first
    /// call and after DestroyLeaderBoardItems.
    /// </summary>
    private List<GameObject> _leaderBoardItems;
    private StatType _currStatType;
    private int _timer;
    /// <summary>
    /// This coroutine never ends on its own; only StopAllCoroutines ends it. Each second it writes
    /// the remaining time as two-digit days, hours, minutes and seconds, then takes one second off,
    /// so 1 day 2 h 3 min 4 s shows as 01d:02h:03m:04s.
    /// </summary>
    IEnumerator StartTimer(TimeSpan ts) {
        while (true) {
            TimeLeftPanel.SetText(string.Format("{0:D2}d:{1:D2}h:{2:D2}m:{3:D2}s", ts.Days, ts.Hours, ts.Minutes, ts.Seconds));
            yield return new WaitForSeconds(1f);
            ts = ts.Subtract(TimeSpan.FromSeconds(1));
        }
    }

    protected override void ShowCallback() {
        base.ShowCallback();
        // Takes the first Toggle under the group, inactive ones included, and notifies the group
        // so the other toggles turn off.
        Toggle firstToggle = _toggleGroup.GetComponentInChildren<Toggle>(true);
        firstToggle.isOn = true;
        _toggleGroup.NotifyToggleOn(firstToggle);
    }
    public void OnClickTop50(bool enabled) {
        _currStatType = StatType.TOP_50;
        OnClickTab(enabled, TabType.TOP_50, () => GetLeaderBoardTop50());
    }

    public void OnClickAroundMe(bool enabled) {
        _currStatType = StatType.TOP_50;
        OnClickTab(enabled, TabType.AROUND, () => GetLeaderBoardAroundMe());
    }

    /// <summary>
    /// Both fetches use the same weekly statistic and the same callbacks; the loading indicator
    /// shown here is hidden at the end of ShowLeaderBoard.
    /// </summary>
    private void GetLeaderBoardTop50() {
        string lbName = "TOP_50_WEEKLY";
        Loader.ShowLoadingIndicator();
        PlayFabManager.Instance.GetLeaderboardFromPosition(lbName, 50, 0, ShowLeaderBoard, OnGetLeaderboardError);
    }

    private void GetLeaderBoardAroundMe() {
        string lbName = "TOP_50_WEEKLY";
        Loader.ShowLoadingIndicator();
        PlayFabManager.Instance.GetLeaderboardAroundMe(lbName, 50, ShowLeaderBoard, OnGetLeaderboardError);
    }


    private void OnGetLeaderboardError(PlayFab.PlayFabError error) {
        Debug.LogError("Error getting leaderboard. Error: " + error.Error +" "+ error.ErrorMessage + " " + error.GenerateErrorReport());
        // OnBack is passed as the popup's callback, so the error popup can lead back to the main
        // screen.
        PopUpManager.Instance.ShowPlayFabError(error, OnBack);
    }

    private void ShowLeaderBoard(List<PlayFab.ClientModels.PlayerLeaderboardEntry> leaderboardList, DateTime? resetTime) {
        if(resetTime != null) {
            // Stops the previous countdown, and any pending scroll coroutine, so only one timer
            // writes to TimeLeftPanel.
            StopAllCoroutines();
            // The remaining time is the reset time minus the loader's current time; for example, a
            // reset 2 days 3 hours away starts the countdown at 02d:03h:00m:00s.
            TimeSpan timeLeft = (TimeSpan)(resetTime - Loader.Instance.GetCurrentDateTime());
            StartCoroutine(StartTimer(timeLeft));
            TimeSpan loggedTimeLeft = (TimeSpan)(resetTime - Loader.Instance.GetCurrentDateTime());
            Debug.Log(loggedTimeLeft);
        }


        // Old rows are destroyed before new ones are added, so a repeated reply never doubles the
        // list.
        DestroyLeaderBoardItems();
        _leaderBoardItems = new List<GameObject>();
        float currPos = 0;

        Debug.Log("@ShowLeaderBoard: " + leaderboardList.Count);

        for (int i = 0; i < leaderboardList.Count; i++)
        {
            float statValue = leaderboardList[i].StatValue;
            // Every row's progress is measured against the first entry's value.
            float firstValue = leaderboardList[0].StatValue;


            GameObject itemObject = Instantiate(LeaderBoardItemPrefab.gameObject,
                GetTabByType(_currentTab).Content.GetComponent<ScrollRect>().content);
            _leaderBoardItems.Add(itemObject);

            LeaderboardItem item = itemObject.GetComponent<LeaderboardItem>();
            // A name longer than nine characters keeps its first nine characters plus "...", so
            // "abcdefghijk" becomes "abcdefghi...".
            string playerName = string.IsNullOrEmpty(leaderboardList[i].Profile.DisplayName) ? leaderboardList[i].PlayFabId : leaderboardList[i].DisplayName;
            if (playerName.Length > 9)
            {
                playerName = playerName.Remove(9);
                playerName += "...";
            }
            // This is the ratio to the first entry; for example, 40 against a first value of 80
            // gives 0.5.
            float progress = statValue / firstValue;

            // The current player is found by display name; currPos keeps the list index of the
            // last match and stays 0 if none matches.
            bool isCurrPlayer = leaderboardList[i].DisplayName == ProfileManager.GetCurrentProfile().GetPlayerName();
            if (isCurrPlayer) {
                currPos = i;
            }


            Color rowColor = (isCurrPlayer) ? (Color)new Color32(120, 165, 215, 255) : (Color)new Color32(205, 240, 85, 255);
            PlayerAvatar playerAvatar = new PlayerAvatar();
            // AvatarUrl holds a JSON object keyed by costume part name. For the first five
            // CostumePart values, each key found sets that part's preset, with Man00 given to
            // ToEnum as the default. Parts without a key are skipped.
            if (!string.IsNullOrEmpty(leaderboardList[i].Profile.AvatarUrl)) {
                Dictionary<string, string> avatarPresetNames = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, string>>(leaderboardList[i].Profile.AvatarUrl);
                for (int j = 0; j < 5; j++) {
                    if (avatarPresetNames.ContainsKey(((CostumePart)j).ToString()))
                    {
                        CostumePreset preset = avatarPresetNames[((CostumePart)j).ToString()].ToEnum(CostumePreset.Man00);
                        playerAvatar.SetPresetFor((CostumePart)j, preset);
                    }
                }
            }

            // Positions 0, 1 and 2 get their own colours, which also replace the current-player
            // colour.
            switch (leaderboardList[i].Position)
            {
                case 0:
                    rowColor = new Color32(250, 220, 0, 255);
                    break;
                case 1:
                    rowColor = new Color32(225, 225, 225, 255);
                    break;
                case 2:
                    rowColor = new Color32(225, 125, 0, 255);
                    break;
            }

            item.SetItem(leaderboardList[i].Position, playerName, (int)statValue, progress,rowColor, _currStatType, playerAvatar);
        }
        // A value of 1 is the top of the list. On the around tab the view centres on the player's
        // row; for example, currPos 10 of 21 rows gives 1 - 7.5 / 15 = 0.5. Clamp01 keeps rows
        // near either end within range.
        float scrollPosition = 1;
        if (_currentTab == TabType.AROUND) {
            scrollPosition = Mathf.Clamp01(1 - ((currPos - 2.5f) / (leaderboardList.Count - 6)));
        }
        Debug.Log(scrollPosition);
        Loader.HideLoadingIndicator();
        if (gameObject.activeSelf) {
            StartCoroutine(ScrollVerticalNormalizedPosition(scrollPosition));
        }
    }

    /// <summary>
    /// Waits one frame so the new rows are laid out before the normalized position is applied.
    /// </summary>
    public IEnumerator ScrollVerticalNormalizedPosition(float position) {
        yield return null;
        GetTabByType(_currentTab).Content.GetComponent<ScrollRect>().verticalNormalizedPosition = position;
    }
    private void DestroyLeaderBoardItems()
    {
        if (_leaderBoardItems != null)
        {
            for (int i = _leaderBoardItems.Count - 1; i >= 0; i--)
            {
                Destroy(_leaderBoardItems[i].gameObject);
            }

            _leaderBoardItems = null;
        }
    }

    public override void Show()
    {
        base.Show();

        // Turning all toggles off first makes the Top 50 toggle count as a new change even if it
        // was already on. The group is then notified so only that toggle stays on.
        _toggleGroup.SetAllTogglesOff();
        Toggle top50Toggle = GetTabByType(TabType.TOP_50).Toggle;
        top50Toggle.isOn = true;
        _toggleGroup.NotifyToggleOn(top50Toggle);

        Loader.HideLoadingIndicator();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void OnBack()
    {
        base.OnBack();
        _currentTab = TabType.NONE;
        _menu.ShowScr(ScrType.Main);
    }


    public void OnInfoClick() {
        PopUpManager.Instance.ShowInfo(UIStrings.TOP50_INFO_TITLE, UIStrings.TOP50_INFO_BODY, null);
    }

    /// <summary>
    /// UIMenuManager.ShowScr reads OnlyLoggedIn to ask for a login first, and ShowScrCoroutine
    /// reads ShowTopPanel to hide the avatar mini button for this screen.
    /// </summary>
    public override bool OnlyConnected() { return true; }
    public override bool OnlyLoggedIn() { return true; }
    public override bool ShowTopPanel() { return false; }

}
