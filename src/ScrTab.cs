/*
 * Base for screens made of toggles and content panels, where each Tab pairs a TabType with its
 * toggle and content set in the inspector. OnClickTab records the chosen type, shows only that
 * tab's content and then runs an optional callback; clicks that deselect or repeat the current tab
 * are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrTab : Scr
{
	public enum TabType
	{
		PROFILE,

		CATALOG,

		CARDS,

		COLLETCTION,

		COINS,

		COSTUMES,

		FRIENDLIST,

		ROOMLIST,

		PLAY_LEAUGE,

		LEADERBOARD,

		TOP_50,

		AROUND,

		COUNT,

		NONE
	}

	[Serializable]
	protected class Tab
	{
		[SerializeField]
		private TabType _type;

		[SerializeField]
		private Toggle _toggle;

		[SerializeField]
		private GameObject _content;

		public TabType Type { get { return _type; } private set { _type = value; } }
		public Toggle Toggle { get { return _toggle; } private set { _toggle = value; } }
		public GameObject Content { get { return _content; } private set { _content = value; } }
	}

	protected TabType _currentTab;

	[SerializeField]
	protected ToggleGroup _toggleGroup;

	[SerializeField]
	protected List<Tab> _tabs;

	protected void OnClickTab(bool selected, TabType type, Action onSuccessCallback = null)
	{
		if (!selected || _currentTab == type)
		{
			return;
		}

		AudioManager.PlaySound(Sounds.Click);

		ActivateTab(_currentTab = type);

		// The callback runs only after the content has been switched.
		if (onSuccessCallback != null)
		{
			onSuccessCallback();
		}
	}

	protected void ActivateTab(TabType type)
	{
		Debug.Log(type);

		if (type != _currentTab)
		{
			AudioManager.PlaySound(Sounds.Click);
		}

		foreach (var tab in _tabs)
			tab.Content.SetActive(false);

		Tab currentTab = GetTabByType(type);
		currentTab.Content.SetActive(true);
	}

	/// <summary>
	/// Returns null when no tab has that type.
	/// </summary>
	protected Tab GetTabByType(TabType type)
	{
		return _tabs.Find(x => x.Type == type);
	}
}
