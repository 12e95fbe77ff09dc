/*
 * Runs the shop screen with two tabs: costumes bought with silver or gold coins, and coin packages
 * bought with a coin currency or with real money. Opening the screen fetches the costume catalog
 * from PlayFab and rebuilds its tiles; the package catalog is fetched when the coins tab is opened
 * while its list is empty. Tiles report clicks by index, which ClickOnAvatarItem and
 * BuyCoinsWithCurrency map back through _avatarItems and PackageItems, and purchase callbacks
 * update the local profile's balances and costumes from the returned items. AvatarItem carries one
 * costume's prices, where -1 means no price in that currency.
 */
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AvatarItem
{
	public CostumePreset Preset;

	public int SilverCost;

	public int GoldCost;

	public AvatarItem(int id, int silver, int gold, CostumePreset costume)
	{
		Id = id;
		SilverCost = silver;
		GoldCost = gold;
		Preset = costume;
	}

	public int Id { get; private set; }

	/// <summary>
	/// Set only by UnlockAvatar; the constructor leaves it false.
	/// </summary>
	public bool Unlocked { get; private set; }

	/// <summary>
	/// A cost of -1 never passes this check.
	/// </summary>
	public bool CanBuyByGold(int gold)
	{
		return GoldCost >= 0 && gold >= GoldCost;
	}

	public bool CanBuyBySilver(int silver)
	{
		return SilverCost >= 0 && silver >= SilverCost;
	}

	public void UnlockAvatar()
	{
		Unlocked = true;
	}
}

[Serializable]
public class PackageItem
{
	public Sprite Icon;

	public CurrencyType Type;

	public int Amount;

	/// <summary>
	/// Overwritten from the store item id in OnGetStorePackageItems, matched by position in the
	/// list.
	/// </summary>
	public string ProductID;
}

public class ScrShop : ScrTab
{
	public PackageItemUI PackageItemPrefab;

	public AvatarItemUI AvatarItemPrefab;

	public List<PackageItem> PackageItems;

	/// <summary>
	/// Rebuilt for each costume catalog response, one entry per tile, keyed by the store index Id
	/// rather than by list position.
	/// </summary>
	private List<AvatarItem> _avatarItems;

	private List<AvatarItemUI> _avatarItemsUI;

	public override void OnBack()
	{
		base.OnBack();

		_menu.ShowScr(ScrType.Main);
	}

	public override void Show()
	{
		base.Show();

		// Only the costumes content is activated; the toggle group is cleared, then the costumes
		// toggle is switched on and notified so the group shows that tab as selected.
		var costumesTab = GetTabByType(ScrTab.TabType.COSTUMES);
		foreach (var tab in _tabs)
			tab.Content.SetActive(tab == costumesTab);

		_toggleGroup.SetAllTogglesOff();
		
		Loader.ShowLoadingIndicator();
		// Costume tiles are rebuilt from this response on every show; a store error shows a
		// PlayFab error popup whose callback goes back to the main screen.
		Singleton<PlayFabManager>.Instance.GetStoreItems("CostumePresets", "MainStore", OnGetStoreCostumeItems, OnStoreError); 

		costumesTab.Toggle.isOn = true;
		_toggleGroup.NotifyToggleOn(costumesTab.Toggle);
	}

	public void ClickOnAvatarItem(int id, CurrencyType currencyType)
	{
		Debug.Log("On click avatar item: " + id);

		// The balance is unsigned and the cost is signed. A -1 cost (no price in that currency)
		// counts as unaffordable.
		uint profileCoins = currencyType == CurrencyType.Silver ? ProfileManager.GetCurrentProfile().SilverCoins : ProfileManager.GetCurrentProfile().GoldCoins;
		// The id is the item's index in the store response, so Find looks it up by Id, not by list
		// position.
		int costumeCost = currencyType == CurrencyType.Silver ? _avatarItems.Find(x => x.Id == id).SilverCost : _avatarItems.Find(x => x.Id == id).GoldCost;

		if (costumeCost < 0 || costumeCost > profileCoins)
		{
			Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.NO_COINS, UIStrings.BUY_OR_WIN_COINS);
		}
		else
		{
			// Nothing is bought until the confirm popup is accepted; the lambda keeps id and
			// currency for BuyAvatar.
			Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.UNLOCK_AVATAR, UIStrings.CONFIRM_UNLOCK_AVATAR, () => BuyAvatar(id, currencyType));
		}
	}

	public void ClickOnBuyCoinPackageWithCurrency(int id, int cost, CurrencyType coinType)
	{
		Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.BUY_BUNDLE, UIStrings.CONFIRM_BUY_BUNDLE, () => BuyCoinsWithCurrency(id, cost, coinType));
	}

	public void ClickOnCoinPackageCash(string productID)
	{
		// Real-money purchases go through the Purchaser singleton with the store product id.
		Singleton<Purchaser>.Instance.BuyConsumable(productID);
	}	

	public void OnCoinTabClick(bool selected)
	{
		OnClickTab(selected, ScrTab.TabType.COINS, GetStoreItems);
	}

	public void OnCostumeTabClick(bool selected)
	{
		OnClickTab(selected, ScrTab.TabType.COSTUMES, PlayAvatarAnim);
	}

	public void GetStoreItems()
	{
		var coinsTab = GetTabByType(ScrTab.TabType.COINS);

		Transform content = coinsTab.Content.GetComponent<ScrollRect>().content.transform;
		// Packages are requested only while the coins list has no children, so repeated clicks on
		// the tab do not duplicate the tiles.
		if (content.childCount == 0)
		{
			Loader.ShowLoadingIndicator();
			Singleton<PlayFabManager>.Instance.GetStoreItems("CurrencyPackages", "PackageStore", OnGetStorePackageItems, OnStoreError);
		}
	}

	private void PlayAvatarAnim()
	{
		if (_avatarItemsUI != null)
		{
			foreach(AvatarItemUI item in _avatarItemsUI)
			{
				if (item != null && item.gameObject.activeSelf)
				{
					item.Controller.PlayAnimController(AvatarAnimController.Animations.Random, loop: true);
				}
			}
		}
	}

	public void OnStoreError(PlayFab.PlayFabError error)
	{
		Singleton<PopUpManager>.Instance.ShowPlayFabError(error, OnBack);
	}

	public void BuyCoinsWithCurrency(int id, int cost, CurrencyType currencyType)
	{
		// SC and GC are the virtual currency codes this class uses for silver and gold, and the
		// same codes are read back from store prices and purchase results.
		string currencyString = (currencyType == CurrencyType.Silver) ? "SC" : "GC";

		// id indexes PackageItems directly, the same index given to the tile when it was built.
		Singleton<PlayFabManager>.Instance.BuyItemWithVirtualCurrency("CurrencyPackages", PackageItems[id].ProductID, currencyString, cost, "PackageStore", OnPurchaseSuccess);
	}

	public void OnPurchaseSuccess(PurchaseItemResult result)
	{
		AudioManager.PlaySound(Sounds.Buy);

		// For each purchased item the unit price is deducted locally in its currency, then the
		// matching package's amount is added and a currency popup shown; the profile is saved once
		// after the loop.
		for (int i = 0; i < result.Items.Count; i++)
		{
			string purchasedProductCurrency = result.Items[i].UnitCurrency;
			uint purchasedProductPrice = result.Items[i].UnitPrice;

			if (purchasedProductCurrency == "SC")
			{
				ProfileManager.GetCurrentProfile().Pay(CurrencyType.Silver, purchasedProductPrice);
			}
			else if (purchasedProductCurrency == "GC")
			{
				ProfileManager.GetCurrentProfile().Pay(CurrencyType.Gold, purchasedProductPrice);
			}

			// The package is matched by ProductID, which OnGetStorePackageItems copied from the
			// store item ids.
			var purchasedPackage = PackageItems.Find(x => x.ProductID == result.Items[i].ItemId);

			foreach(string a in result.Items[i].BundleContents)
			{
				Debug.Log(a);
			}

			ProfileManager.GetCurrentProfile().AddCoins(purchasedPackage.Type, (uint)purchasedPackage.Amount);
			Singleton<PopUpManager>.Instance.ShowCurrencyPopup(purchasedPackage.Type, purchasedPackage.Amount);
		}

		ProfileManager.SaveCurrentProfile();

		Loader.HideLoadingIndicator();
	}

	public void BuyAvatar(int id, CurrencyType currencyType)
	{
		AvatarItem costume = _avatarItems.Find(x => x.Id == id);

		int costumeCost = currencyType == CurrencyType.Silver ? costume.SilverCost : costume.GoldCost;
		string currency = currencyType == CurrencyType.Silver ? "SC" : "GC";

		// The costume preset's name is sent as the PlayFab item id.
		Singleton<PlayFabManager>.Instance.BuyItemWithVirtualCurrency("CostumePresets", costume.Preset.ToString(), currency, costumeCost, "MainStore", OnBuyAvatarSuccessCallback);
	}

	private void OnBuyAvatarSuccessCallback(PurchaseItemResult result)
	{
		List<CostumePreset> presets = new List<CostumePreset>();
		foreach (var item in result.Items)
		{
			// Any currency code other than SC is treated as gold here.
			CurrencyType currencyType = (item.UnitCurrency == "SC" ? CurrencyType.Silver : CurrencyType.Gold);
			// An item id that does not parse as a preset falls back to Man00.
			CostumePreset preset = item.ItemId.ToEnum(CostumePreset.Man00);

			ProfileManager.GetCurrentProfile().AddCostumeProgress(preset);
			ProfileManager.GetCurrentProfile().Pay(currencyType, item.UnitPrice);

			Singleton<TopPanel>.Instance.RefreshCoinsTextImmiedietly();
			// The bought costume's tile is removed at once, so it cannot be bought again from this
			// list.
			DestroyImmediate(_avatarItemsUI.Find(x => x._costume == preset).gameObject);

			presets.Add(preset);
		}

		if (presets.Count > 0)
		{
			Singleton<PopUpManager>.Instance.ShowGrantCostumesPopup(presets);
		}

		AudioManager.PlaySound(Sounds.Buy);
	}

	private void OnGetStoreCostumeItems(List<StoreItem> items)
	{
		Debug.Log("@OnGetStoreCostumeItems");
		//-- Destruir si ya habia objetos instanciados
		if (_avatarItemsUI != null)
		{
			if (_avatarItemsUI.Count > 0)
			{
				for(int i = _avatarItemsUI.Count - 1; i >= 0; i--)
				{
					if (_avatarItemsUI[i] != null)
					{
						DestroyImmediate(_avatarItemsUI[i].gameObject);
					}
				}

				_avatarItemsUI.Clear();
			}
		}

		// Fresh lists replace any earlier ones on each response.
		_avatarItemsUI = new List<AvatarItemUI>(items.Count);
		_avatarItems = new List<AvatarItem>();

		var costumeTab = GetTabByType(ScrTab.TabType.COSTUMES);
		Transform content = costumeTab.Content.GetComponent<ScrollRect>().content.transform;

		for (int i = 0; i < items.Count; i++)
		{
			StoreItem product = items[i];

			CostumePreset costume = product.ItemId.ToEnum(CostumePreset.None);

			// Store items whose id is not a CostumePreset get no tile.
			if (costume == CostumePreset.None)
			{
				continue;
			}

			// The costume matching the current campaign's opponent is left out of the shop.
			if (ProfileManager.GetCurrentProfile().CurrentCampaign != null &&
				costume == ProfileManager.GetCurrentProfile().CurrentCampaign.opponent.ToEnum<CostumePreset>(CostumePreset.Man00))
			{
				continue;
			}

			// A per-iteration copy of i, since a C# for-loop variable is shared by every closure
			// made in the loop; the id is the store index, so ids have gaps where items were
			// skipped.
			int id = i;
			// -1 marks a currency the item has no price in, which the purchase checks treat as
			// unaffordable.
			int silverCost = -1;
			int goldCost = -1;

			if (product.VirtualCurrencyPrices.ContainsKey("SC"))
			{
				silverCost = (int)product.VirtualCurrencyPrices["SC"];
			}

			if (product.VirtualCurrencyPrices.ContainsKey("GC"))
			{
				goldCost = (int)product.VirtualCurrencyPrices["GC"];
			}

			AvatarItemUI item = Instantiate(AvatarItemPrefab, content);

			item.SilverCostBtn.onClick.AddListener(() => ClickOnAvatarItem(id, CurrencyType.Silver));
			item.GoldCostBtn.onClick.AddListener(() => ClickOnAvatarItem(id, CurrencyType.Gold));

			int rarityNum = PrefabManager.GetCostumeRarity(costume);
			item.Init(PrefabManager.GetAvatarCostume(costume), i, rarityNum, silverCost, goldCost);

			// Costumes already in the profile's CostumeProgress are shown unlocked.
			if (ProfileManager.GetCurrentProfile().CostumeProgress.Contains(costume))
			{
				item.Unlock();
			}

			_avatarItems.Add(new AvatarItem(id, silverCost, goldCost, costume));
			_avatarItemsUI.Add(item);

			// New active tiles start a looping random animation at once, as PlayAvatarAnim does
			// when the tab is reopened.
			if (item != null && item.gameObject.activeSelf)
			{
				item.Controller.PlayAnimController(AvatarAnimController.Animations.Random, loop: true);
			}
		}

		Loader.HideLoadingIndicator();
	}

	private void OnGetStorePackageItems(List<StoreItem> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			StoreItem product = items[i];

			int id = i;
			int silver = -1;
			int gold = -1;
			string usdPrice = null;

			if (product.VirtualCurrencyPrices.ContainsKey("SC"))
			{
				silver = (int)product.VirtualCurrencyPrices["SC"];
			}

			if (product.VirtualCurrencyPrices.ContainsKey("GC"))
			{
				gold = (int)product.VirtualCurrencyPrices["GC"];
			}

			// PackageItems is paired with the store response by position, so it must hold at least
			// as many entries as the store returns.
			PackageItems[i].ProductID = product.ItemId;
			usdPrice = Singleton<Purchaser>.Instance.GetItemPrice(product.ItemId);

			// A product with no real-money price gets no tile; the later packages still get theirs.
			if (string.IsNullOrEmpty(usdPrice))
			{
				continue;
			}

			var coinTab = GetTabByType(ScrTab.TabType.COINS);
			PackageItemUI item = Instantiate(PackageItemPrefab, coinTab.Content.GetComponent<ScrollRect>().content.transform);

			// The silver button buys with silver when a silver price exists, otherwise with gold
			// when a gold price exists; the gold button buys with real money.
			if (silver > 0)
			{
				item.SilverCostBtn.onClick.AddListener(
					() => ClickOnBuyCoinPackageWithCurrency(id, silver, CurrencyType.Silver)
				);
			}

			else if (gold > 0)
			{
				item.SilverCostBtn.onClick.AddListener(
					() => ClickOnBuyCoinPackageWithCurrency(id, gold, CurrencyType.Gold)
				);
			}

			item.GoldCostBtn.onClick.AddListener(
				() => ClickOnCoinPackageCash(PackageItems[id].ProductID)
			);

			item.SetCost(silver, gold, usdPrice, PackageItems[i].Amount, PackageItems[i].Type);
			item.Init(id, PackageItems[i].Icon);
		}

		Loader.HideLoadingIndicator();
	}

	/// <summary>
	/// The shop hides the shared top panel.
	/// </summary>
	public override bool ShowTopPanel()
	{
		return false;
	}
}
