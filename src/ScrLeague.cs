/*
 * League screen with a play tab and two experience leaderboards from PlayFab: the top ten and
 * fifty entries around the player. Show clears the toggles, hides the scroll viewport and starts a
 * countdown that ticks once per second. ShowCallback then turns on the first toggle and shows the
 * viewport again. Each leaderboard result replaces all rows, colors the player's row and the top
 * three positions, and one frame later scrolls toward the player. The toggle handlers set
 * _currStatType, which is passed to every row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScrLeague : ScrTab
{
	public LeaderboardItem LeaderBoardItemPrefab;
	public VerticalLayoutGroup Layout;
	public ScrollRect ScrollPanel;
	public TextMeshProUGUI TimeLeftPanel;

	private List<GameObject> _leaderBoardItems;
	private StatType _currStatType;

	/// <summary>
	/// Seconds left on the countdown, set to 4000 on each Show.
	/// </summary>
	private int _timer;

	IEnumerator StartTimer()
	{
		while (true)
		{
			yield return new WaitForSeconds(1);
			_timer--;
			TimeSpan t = TimeSpan.FromSeconds(_timer);
			// Example: after the first tick, 4000 becomes 3999, shown as "01h:06m:39s".
			string time = string.Format("{0:D2}h:{1:D2}m:{2:D2}s", t.Hours, t.Minutes, t.Seconds);
			TimeLeftPanel.SetText(time);
		}
	}

	protected override void ShowCallback()
	{
		base.ShowCallback();
		
		// Passing true makes the search also find the first Toggle when it is inactive.
		Toggle firstToggle = _toggleGroup.GetComponentInChildren<Toggle>(true);
		firstToggle.isOn = true;
		ScrollPanel.viewport.gameObject.SetActive(true);
		_toggleGroup.NotifyToggleOn(firstToggle);
        
    }

    public void OnClickPlay(bool enabled)
    {
        OnClickTab(enabled, TabType.PLAY_LEAUGE, null);
    }

    public void OnClickTop10LvPlayers(bool enabled)
    {
		_currStatType = StatType.EXP;
		// Both leaderboard toggles use TabType.LEADERBOARD, so _currentTab is reset to NONE before
		// each one calls OnClickTab with that type.
		_currentTab = TabType.NONE;
        OnClickTab(enabled, TabType.LEADERBOARD, GetLeaderBoardTop10);
    }

    public void OnClickAroundMeLvPlayers(bool enabled)
    {
		_currStatType = StatType.EXP;
		_currentTab = TabType.NONE;
		OnClickTab(enabled, TabType.LEADERBOARD, GetLeaderBoardAroundMe);   
    }

    private void GetLeaderBoardTop10()
    {
        string statName = StatType.EXP.ToString();
        Loader.ShowLoadingIndicator();
        // Requests ten entries starting at position 0.
        Singleton<PlayFabManager>.Instance.GetLeaderboardFromPosition(statName, 10, 0, ShowLeaderBoard, OnGetLeaderboardError);
    }

    private void GetLeaderBoardAroundMe()
    {
        string statName = StatType.EXP.ToString();

        Loader.ShowLoadingIndicator();
        // Requests 50 entries around the player.
        Singleton<PlayFabManager>.Instance.GetLeaderboardAroundMe(statName, 50, ShowLeaderBoard, OnGetLeaderboardError);  
    }

    void OnGetLeaderboardError(PlayFab.PlayFabError error)
    {
        Debug.LogError("Error getting leaderboard. Error: " + error.Error + " " + error.ErrorMessage+ " " + error.GenerateErrorReport());
        // Errors are only logged, so the existing rows stay as they were.
        Loader.HideLoadingIndicator();
    }

    /// <summary>
    /// Builds one row per entry. Bar length is each value divided by the first entry's value, so
    /// the list is assumed sorted from highest down; a first value of 0 gives empty bars.
    /// </summary>
    private void ShowLeaderBoard(List<PlayerLeaderboardEntry> leaderboardList, DateTime? resetTime)
    {
        DestroyLeaderBoardItems();
        _leaderBoardItems = new List<GameObject>();

        int playerRowIndex = 0;
        for (int i = 0; i < leaderboardList.Count; i++)
        {
            // Example: if the first entry is 200 and this entry is 50, normalVal is 0.25.
            float value = leaderboardList[i].StatValue;
            float maxValue = leaderboardList[0].StatValue;

            GameObject go = Instantiate(LeaderBoardItemPrefab.gameObject, Layout.transform);
            _leaderBoardItems.Add(go);

            LeaderboardItem item = go.GetComponent<LeaderboardItem>();       

            // The name falls back to the PlayFab id when the profile has no display name. It is
            // then cut to nine characters plus "...", so "abcdefghijkl" becomes "abcdefghi...".
            string id = string.IsNullOrEmpty(leaderboardList[i].Profile.DisplayName) ? leaderboardList[i].PlayFabId : leaderboardList[i].DisplayName;
            if (id.Length > 9)
            {
                id = id.Remove(9);
                id += "...";
            }

            float normalVal = maxValue != 0 ? value / maxValue : 0;

            // If several rows match, the last one wins. If the player isn't listed, playerRowIndex
            // stays 0, and with more than six entries the view scrolls to the top.
            bool yourId = leaderboardList[i].PlayFabId == ProfileManager.GetCurrentProfile().PlayerId;

            if (yourId)
            {
                playerRowIndex = i;
            }

            // The player's row and other rows get different colors. Positions 0 to 2 then override
            // both.
            Color color = yourId ? new Color32(120, 165, 215, 255) : new Color32(205, 240, 85, 255);

            var avatar = new PlayerAvatar();
            if (!string.IsNullOrEmpty(leaderboardList[i].Profile.AvatarUrl))
            {
                // AvatarUrl holds a JSON object that maps costume part names to preset names. Each
                // part present in it is applied; other parts are left as the new avatar has them.
                var assets = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, string>>(leaderboardList[i].Profile.AvatarUrl);
                for (int j = 0; j < (int)CostumePart.Count; j++)
                {
                    var key = ((CostumePart)j).ToString();
                    if (assets.ContainsKey(key))
                    {
                        var preset = assets[key].ToEnum(CostumePreset.Man00);
                        avatar.SetPresetFor((CostumePart)j, preset);
                    }
                }
            }

            switch (leaderboardList[i].Position)
            {
                case 0:
                    color = new Color32(250, 220, 0, 255);
                    break;
                case 1:
                    color = new Color32(225, 225, 225, 255);
                    break;
                case 2:
                    color = new Color32(225, 125, 0, 255);
                    break;
            }

            item.SetItem(leaderboardList[i].Position, id, (int) value, normalVal, color, _currStatType, avatar);
        }

        // Example: with 50 rows and the player at index 24, the result is 1 - 21.5/44 ≈ 0.51,
        // about the middle. Index 0 gives a value above 1, which is clamped to 1, the top.
        var lastPos = Mathf.Clamp01(1f - (playerRowIndex - 2.5f) / ((float)leaderboardList.Count - 6f));

        Loader.HideLoadingIndicator();

        // A coroutine cannot be started on an inactive object, hence the check.
        if (gameObject.activeSelf)
        {
            StartCoroutine(ScrollVerticalNormalizedPosition(lastPos));
        }
    }

    public IEnumerator ScrollVerticalNormalizedPosition(float position)
    {
        // Waits one frame so the rows created this frame are in the layout before the position is
        // set.
        yield return null;
        ScrollPanel.verticalNormalizedPosition = position;
    }


    private void DestroyLeaderBoardItems()
    {
        if (_leaderBoardItems != null)
        {
            for (int i = _leaderBoardItems.Count - 1; i >= 0; i--)
            {
                Destroy(_leaderBoardItems[i].gameObject);
            }
            // Set to null here; ShowLeaderBoard creates a new list right after calling this.
            _leaderBoardItems = null;
        }
    }

    #region ScrTab interface

    public override void Show()
    {
        base.Show();        

		Loader.HideLoadingIndicator();

        _toggleGroup = GetComponentInChildren<ToggleGroup>();
        _toggleGroup.SetAllTogglesOff();
        ScrollPanel.viewport.gameObject.SetActive(false);

        _timer = 4000;

        StartCoroutine(StartTimer());
    }
    
    public override void Hide()
    {
        base.Hide();        
    }

    #endregion
    #region ScrWithMainButton interface

    public override void OnBack()
    {
        base.OnBack();
        _menu.ShowScr(ScrType.MultiPlayer);
    }

    public override bool OnlyConnected()
    {
        return true;
    }

    public override bool OnlyLoggedIn()
    {
        return true;
    }

    public void OnPlayClick()
    {
        ((MainMenu)_menu).OnStartGame(new PvP(PvP.ModeType.Random), PhotonNetworkManager.Instance.AutoMatchmaching);
    }

    public override bool ShowTopPanel()
    {
        return false;
    }

    #endregion
}
