/*
 * Shows an experience leaderboard with two views, the top ten players and the players around the
 * local one, chosen by toggles. Show resets the current tab to NONE and hides the scroll viewport;
 * ShowCallback then switches on the first toggle and reveals the viewport, and the toggle handlers
 * make the fetch. Each response destroys the previous rows, builds one row per entry with a bar
 * scaled against the first entry, and scrolls so the local player is in view.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

public class ScrStatistics : Scr
{
	public enum TabType
	{
		AROUND = 0,

		TOP10 = 1,

		COUNT = 2,
		NONE
	}
	
	public LeaderboardItem LeaderBoardItemPrefab;
	public VerticalLayoutGroup Layout;
	public ScrollRect ScrollPanel;
	
	private List<GameObject> _leaderBoardItems;
	
	private ToggleGroup _toggleGroup;
	
	private StatType _currStatType;
	/// <summary>
	/// NONE after Show, so the first toggle that turns on always fetches.
	/// </summary>
	private TabType _currTabType;
	
	public override void OnBack()
	{
		base.OnBack();
		
		_menu.ShowScr(ScrType.Main);
	}
	
	public override void Show()
	{
		base.Show();
		
		_currTabType = TabType.NONE;
		
		_toggleGroup = GetComponentInChildren<ToggleGroup>();
		_toggleGroup.SetAllTogglesOff();

		ScrollPanel.viewport.gameObject.SetActive(false);
	}

	protected override void ShowCallback()
	{
		base.ShowCallback();

		// Passing true lets inactive toggles be found; the first toggle found is the one switched
		// on.
		var top10Tab = _toggleGroup.GetComponentInChildren<Toggle>(true);
		top10Tab.isOn = true;

		ScrollPanel.viewport.gameObject.SetActive(true);

		_toggleGroup.NotifyToggleOn(top10Tab);
	}

	public void OnToggleShowTop10LvPlayers(bool enabled)
	{
		// Turning a toggle off, or turning on the tab already shown, makes no request.
		if (!enabled || _currTabType == TabType.TOP10)
		{
			return;
		}

		_currTabType = TabType.TOP10;

		AudioManager.PlaySound(Sounds.Click);

		_currStatType = StatType.EXP;
		GetLeaderBoardTop10("EXP");
	}

	public void OnToggleShowAroundMeLvPlayers(bool enabled)
	{
		if (!enabled || _currTabType == TabType.AROUND)
		{
			return;
		}

		_currTabType = TabType.AROUND;

		AudioManager.PlaySound(Sounds.Click);

		_currStatType = StatType.EXP;
		GetLeaderBoardAroundMe("EXP");
	}

	private void GetLeaderBoardTop10(string statisticName)
	{
		Loader.ShowLoadingIndicator();
		// Ten entries starting at position 0.
		Singleton<PlayFabManager>.Instance.GetLeaderboardFromPosition(statisticName, 10, 0, ShowLeaderBoard, OnGetLeaderboardError);
	}

	private void GetLeaderBoardAroundMe(string statisticName)
	{
		Loader.ShowLoadingIndicator();
		// Fifty entries around the local player.
		Singleton<PlayFabManager>.Instance.GetLeaderboardAroundMe(statisticName, 50, ShowLeaderBoard, OnGetLeaderboardError);
	}

	private void OnGetLeaderboardError(PlayFabError error)
	{
		Debug.LogError("Error getting leaderboard. Error: " + error.Error + " " + error.ErrorMessage + " " + error.GenerateErrorReport());

		Loader.HideLoadingIndicator();
	}
	
	private void ShowLeaderBoard(List<PlayerLeaderboardEntry> leaderboardList, System.DateTime? resetTime)
	{
		DestroyLeaderBoardItems();
		
		_leaderBoardItems = new List<GameObject>();
		
		int playerIndex = 0;
		for(int i = 0; i < leaderboardList.Count; i++)
		{
			float statValue = leaderboardList[i].StatValue;
			// Every bar is scaled by the first entry's value. A first value of zero gives empty bars.
			float topStatValue = leaderboardList[0].StatValue;
			
			var leaderBoardItem = Instantiate(LeaderBoardItemPrefab.gameObject, Layout.transform);
			
			_leaderBoardItems.Add(leaderBoardItem);
			
			var item = leaderBoardItem.GetComponent<LeaderboardItem>();
			
			var playerName = string.IsNullOrEmpty(leaderboardList[i].Profile.DisplayName) ? leaderboardList[i].PlayFabId : leaderboardList[i].DisplayName;
			
			// Names longer than nine characters are cut, e.g. a twelve-character name keeps its
			// first nine and gets "..." appended.
			if (playerName.Length > 9)
			{
				playerName = playerName.Remove(9);
				playerName += "...";
			}
			
			// E.g. a top value of 200 and a row value of 50 give a bar of 0.25.
			float percent = topStatValue != 0 ? statValue / topStatValue : 0;
			// The local player is matched by PlayFab id, so another player with the same name does not
			// light up.
			bool isMe = leaderboardList[i].PlayFabId == ProfileManager.GetCurrentProfile().PlayerId;
			
			if (isMe)
			{
				playerIndex = i;
			}

			Color bkgColor = isMe ? new Color32(120, 165, 215, 255) : new Color32(205, 240, 85, 255);

			PlayerAvatar avatar = new PlayerAvatar();

			// AvatarUrl is read as a JSON dictionary from CostumePart names to preset names;
			// unknown preset names fall back to Man00 and parts not present are left unset.
			if (!string.IsNullOrEmpty(leaderboardList[i].Profile.AvatarUrl))
			{
				var costumes = JsonWrapper.DeserializeObject<Dictionary<string, string>>(leaderboardList[i].Profile.AvatarUrl);
				for (int c = 0; c < (int)CostumePart.Count; c++)
				{
					if (costumes.ContainsKey(((CostumePart)c).ToString()))
					{
						CostumePreset preset = costumes[((CostumePart)c).ToString()].ToEnum<CostumePreset>(CostumePreset.Man00);
						avatar.SetPresetFor((CostumePart)c, preset);
					}
				}
			}

			// The first three positions get fixed background colours, overriding the colour chosen
			// for the local player.
			switch (leaderboardList[i].Position)
			{
				case 0: bkgColor = new Color32(250, 220, 0, 255); break;
				case 1: bkgColor = new Color32(225, 225, 225, 255); break;
				case 2: bkgColor = new Color32(225, 125, 0, 255); break;
			}

			item.SetItem(leaderboardList[i].Position, playerName, (int)statValue, percent, bkgColor, _currStatType, avatar);
		}
		
		// Normalized scroll where 1 is the top; e.g. with 50 rows and the player at index 26, 1 -
		// 23.5 / 44 gives about 0.47, while index 0 clamps to 1. If the player is not listed,
		// playerIndex stays 0 and the list scrolls toward the top.
		float scroll = Mathf.Clamp01(1f - ((playerIndex - 2.5f) / (leaderboardList.Count - 6f)));
		
		Loader.HideLoadingIndicator();
		
		// Unity cannot start a coroutine on an inactive object, so the scroll is skipped once the
		// screen has closed.
		if (gameObject.activeSelf)
		{
			StartCoroutine(ScrollVerticalNormalizedPosition(scroll));
		}
	}
	
	public IEnumerator ScrollVerticalNormalizedPosition(float position)
	{
		// Waits one frame after the rows are created before setting the position.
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

			_leaderBoardItems = null;
		}
	}

	public override bool OnlyLoggedIn()
	{
		// This screen is flagged as needing a logged-in player.
		return true;
	}

	public override bool ShowTopPanel()
	{
		return false;
	}
}
