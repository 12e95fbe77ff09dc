/*
 * Drives the quests screen: it lists the current profile's quests as panels, adds one recharge
 * panel while fewer quests than the cap are held, and shows a progress bar toward a shared reward.
 * Adding a quest, removing one and claiming the reward each show the loading indicator, send a
 * PlayFabManager request, then re-fetch player info before rebuilding the view from the profile.
 * Panels are children of the layout and are destroyed on every rebuild and on Hide, so the
 * profile, not the screen, holds the quest state.
 */
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ScrQuests : Scr
{
	[SerializeField]
	private QuestPanel _questPanelPrefab;

	[SerializeField]
	private VerticalLayoutGroup _layout;

	[SerializeField]
	private Image _rewardProgress;

	[SerializeField]
	private TextMeshProUGUI _rewardProgressText;

	[SerializeField]
	private Button _rewardButton;

	[SerializeField]
	private Sprite _stars;

	[SerializeField]
	private CoinsAnimationManager _starsAnimationManager;

	[SerializeField]
	private Animator _rewardAnimator;

	/// <summary>
	/// Handle of the running fill coroutine, kept so that a later refresh can stop it before
	/// starting another.
	/// </summary>
	private IEnumerator _progresAnim;

	public override void Show()
	{
		base.Show();

		RefreshQuests();
		RefreshQuestsReward();
	}

	private void AddQuest()
	{
		Loader.ShowLoadingIndicator();

		Debug.Log("@AddQuest");
		Singleton<PlayFabManager>.Instance.AddQuest(OnAddSuccess);
	}

	public override void Hide()
	{
		foreach(Transform child in _layout.transform)
		{
			Destroy(child.gameObject);
		}

		base.Hide();
	}

	private void RefreshQuests()
	{
		foreach(Transform child in _layout.transform)
		{
			Destroy(child.gameObject);
		}

		// One panel per held quest; clicking it goes to OnQuestClick, which asks for that quest to
		// be removed.
		for(int i = 0; i < ProfileManager.GetCurrentProfile().CurrentQuests.Count; i++)
		{
			AddQuestPanel(ProfileManager.GetCurrentProfile().CurrentQuests[i]);
		}

		// The QuestsCap currency's RechargeMax acts as the quest limit; below it, one extra panel
		// built from that currency's RechargeTime is added, and its click requests a new quest
		// through AddQuest.
		if(ProfileManager.GetCurrentProfile().CurrentQuests.Count < ProfileManager.GetCurrentProfile().Currencies[CurrencyType.QuestsCap].RechargeMax)
		{
			AddQuestPanel(ProfileManager.GetCurrentProfile().Currencies[CurrencyType.QuestsCap].RechargeTime);
		}
	}

	private void RefreshQuestsReward()
	{
		QuestsReward reward = ProfileManager.GetCurrentProfile().QuestsReward;

		int id = reward.id;
		int progress = reward.currProgress;
		int cap = reward.cap;

		Debug.Log(id.ToString() + ", " + progress.ToString() + ", " + cap.ToString());

		if (progress >= cap)
		{
			_rewardAnimator.SetTrigger("Ready");
		}

		_rewardButton.interactable = progress >= cap;

		// Fill fraction for the bar, e.g. progress 3 of cap 5 gives 0.6; when it differs from the
		// current fill, any running animation is stopped first so two coroutines never write
		// fillAmount at the same time.
		float target = (float)progress / (float)cap;
		if (_rewardProgress.fillAmount != target)
		{
			if (_progresAnim != null)
			{
				StopCoroutine(_progresAnim);
			}

			_progresAnim = ProgressAnimation(target, 0.33f);
			StartCoroutine(_progresAnim);
		}

		_rewardProgressText.SetText(string.Format("{0}/{1}", progress.ToString(), cap.ToString()));
	}

	/// <summary>
	/// Lerps the bar from its fill at the start toward destination over overTime seconds of
	/// Time.time, one step per frame, then sets the exact destination so the last frame does not
	/// stop short.
	/// </summary>
	private IEnumerator ProgressAnimation(float destination, float overTime)
	{
		float startTime = Time.time;
		float start = _rewardProgress.fillAmount;

		while(Time.time < startTime + overTime)
		{
			_rewardProgress.fillAmount = Mathf.Lerp(start, destination, (Time.time - startTime) / overTime);
			yield return null;
		}

		_rewardProgress.fillAmount = destination;
	}

	private void AddQuestPanel(Quest quest)
	{
		QuestPanel panel = Instantiate(_questPanelPrefab, _layout.transform);

		panel.Init(quest, OnQuestClick);
	}

	private void AddQuestPanel(System.DateTime time)
	{
		QuestPanel panel = Instantiate(_questPanelPrefab, _layout.transform);

		panel.Init(time, AddQuest);
	}

	public void OnQuestClick(QuestPanel questPanel)
	{
		Debug.Log("@OnQuestClick");
		Loader.ShowLoadingIndicator();

		Singleton<PlayFabManager>.Instance.RemoveQuest(questPanel._quest, OnRemoveSuccess);
	}

	private void OnRemoveSuccess(ExecuteCloudScriptResult result)
	{
		// Both the add and remove success paths re-fetch player info, so the profile lists read by
		// RefreshQuests are current before the rebuild.
		Singleton<PlayFabManager>.Instance.GetPlayerInfo(OnAddRemoveQuestsGetPlayerInfoSuccess);
	}

	private void OnAddSuccess(ExecuteCloudScriptResult result)
	{
		Singleton<PlayFabManager>.Instance.GetPlayerInfo(OnAddRemoveQuestsGetPlayerInfoSuccess);
	}

	private void OnAddRemoveQuestsGetPlayerInfoSuccess()
	{
		Loader.HideLoadingIndicator();

		RefreshQuests();
		RefreshQuestsReward();

		Singleton<TopPanel>.Instance.CheckForQuestAttentionIcon();
	}

	/// <summary>
	/// Runs after player info is re-fetched following a claim; zero amounts are left out, and the
	/// loading indicator is hidden here only when nothing was granted, otherwise the reward box
	/// popup is shown instead.
	/// </summary>
	private void OnClaimRewardGetPlayerInfoSuccess(int silverCoins, int goldCoins)
	{
		RefreshQuestsReward();
		
		var coins = new Dictionary<CurrencyType, int>();
		Debug.Log(silverCoins + ":: " + goldCoins);
		if(silverCoins > 0) coins.Add(CurrencyType.Silver, silverCoins);
		if(goldCoins > 0) coins.Add(CurrencyType.Gold, goldCoins);

		if(coins.Count > 0)
		{
			Singleton<PopUpManager>.Instance.ShowRewardBoxPopup(coins);
		}
		else
		{
			Loader.HideLoadingIndicator();
		}
	}

	/// <summary>
	/// Waits delay seconds, then hands the sprite, amount, positions and callback to the stars
	/// animation manager.
	/// </summary>
	private IEnumerator StartAnimation(Sprite sprite, int amount, Vector2 source, Vector2 destination, System.Action callback, float delay = 0)
	{
		yield return new WaitForSeconds(delay);

		_starsAnimationManager.PlayAnimation(sprite, amount, source, destination, callback);
	}

	public void OnInfoClick()
	{
		Debug.Log("Info");
		Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.BTN_CHALLENGES, UIStrings.QUESTS_INFO);
	}

	public override void OnBack()
	{
		base.OnBack();

		// Returns to whichever screen the menu recorded as previous rather than a fixed one.
		_menu.ShowScr(_menu._previousScrType);
	}

	public void OnRewardClick()
	{
		Loader.ShowLoadingIndicator();
		Singleton<PlayFabManager>.Instance.ClaimQuestsReward(OnRewardClaimSuccess);
	}

	private void OnRewardClaimSuccess(ExecuteCloudScriptResult result)
	{
		// FunctionResult is expected to be a JsonObject holding "sc" and "gc". If either key is
		// absent, silverValue or goldValue stays null and ToString throws.
		var resultObject = (PlayFab.Json.JsonObject)result.FunctionResult;

		object silverValue;
		resultObject.TryGetValue("sc", out silverValue);
		object goldValue;
		resultObject.TryGetValue("gc", out goldValue);

		int silverCoins = int.Parse(silverValue.ToString());
		int goldCoins = int.Parse(goldValue.ToString());
		
		Debug.Log(silverValue + " " + silverValue.ToString() + "  " + silverValue.GetType());
		
		// The parsed amounts are captured by the lambda and used only once fresh player info has
		// arrived.
		Singleton<PlayFabManager>.Instance.GetPlayerInfo(()=>OnClaimRewardGetPlayerInfoSuccess(silverCoins, goldCoins));
	}
}
