/*
 * Help screen that, on its first Show, builds one rule panel for each configured RuleUI whose
 * function has cards under the current rules. Each panel's title and description are looked up on
 * UIStrings through reflection. Leaving the screen offers a tutorial for two rule sets, and the
 * tutorial starts against three random opponents.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class ScrHelp : Scr
{
	[SerializeField]
	private RulePanelUI _rulePanelPrefab;
	[SerializeField]
	private List<RuleUI> _rules;

	bool _initialized = false;

	/// <summary>
	/// After leaving help, the tutorial is offered only for the Makao and CrazyEights rule sets;
	/// for others the screen goes straight back to the main menu.
	/// </summary>
	public override void OnBack()
	{
		base.OnBack();
		if (GameRulesController.GetCurrentGameRules()._rulesType == RulesType.Makao || GameRulesController.GetCurrentGameRules()._rulesType == RulesType.CrazyEights)
		{
			Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.TUTORIAL, UIStrings.WANNA_PLAY_TUTORIAL, OnTutorial, BackToMenu, false);
		}
		else
		{
			BackToMenu();
		}
	}

	void BackToMenu()
	{
		_menu.ShowScr(ScrType.Main);
	}

	public override void Show()
	{
		base.Show();
		// Panels are built only once; later visits reuse them.
		if (!_initialized)
		{
			Init();
		}
	}

	public void OnTutorial()
	{
		var opponents = new List<Opponent>();
		// Creates three opponents, each with a random avatar and a generated nickname.
		// Loader.LoadSinglePlayer is passed to OnStartGame as the continuation.
		for (int i = 0; i < 3; i++)
		{
			var avatar = new PlayerAvatar();
			avatar.SetRandom();

			opponents.Add(new Opponent(RandomNickGenerator.GenerateName(), avatar, 0, false));
		}

		((MainMenu)_menu).OnStartGame(new Tutorial(opponents), Loader.LoadSinglePlayer);
	}

    public override bool ShowTopPanel()
    {
        return false;
    }

	private void Init()
	{
        Transform panelParent = GetComponentInChildren<ScrollRect>().content;
		foreach (var ruleUi in _rules)
		{
			// Rule functions that have no card under the current rules get no panel.
			if (GameRulesController.GetCardsForFunction(ruleUi.ruleType).Count > 0)
			{
				Debug.Log(ruleUi.ruleType + GameRulesController.GetCardsForFunction(ruleUi.ruleType).Count);
				ruleUi.panel = Instantiate(_rulePanelPrefab, panelParent);

				ruleUi.panel.Init(ruleUi.ruleType, GetRuleTitle(ruleUi.ruleType).ToUpper(),
					GetRuleDesc(ruleUi.ruleType), ruleUi.color, GameRulesController.GetCardsForFunction(ruleUi.ruleType));
			}
		}

		// Disabling and then re-enabling the snap component reruns its OnDisable and OnEnable
		// handling now that the panels exist.
		GetComponentInChildren<UnityEngine.UI.Extensions.HorizontalScrollSnap>().enabled = false;
		GetComponentInChildren<UnityEngine.UI.Extensions.HorizontalScrollSnap>().enabled = true;

		_initialized = true;
	}

	protected string GetRuleTitle(FunctionType func)
	{
		// The key is "rule_" plus the enum name, upper-cased, and the description adds "_DESC".
		// Example: a value named Skip gives RULE_SKIP and RULE_SKIP_DESC.
		return GetString(("rule_" + func.ToString()).ToUpper());
	}

	protected string GetRuleDesc(FunctionType func)
	{
		return GetString(("rule_" + func.ToString() + "_desc").ToUpper());
	}

	protected string GetString(string name)
	{
		// Looks up a public property of UIStrings with exactly this name. A name that isn't found
		// yields an empty string instead of an exception.
		PropertyInfo prop = typeof(UIStrings).GetProperty(name);
		if (prop == null)
		{
			return string.Empty;
		}

		return prop.GetValue(name, null).ToString();
	}
}

/// <summary>
/// Pairs a rule function with its color as set in the inspector. Init assigns panel, and panel
/// stays unset for functions that have no cards.
/// </summary>
[Serializable]
public class RuleUI
{
	public FunctionType ruleType;
	public Color32 color;
	public RulePanelUI panel { get; set; }
}
