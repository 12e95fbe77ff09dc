/*
 * Drives the shop from the menu: costumes bought with silver or gold, coin packs for silver and
 * for real money, and which items are listed. Man01 and Devil are store positions passed as text
 * to the ClickOnAvatarItem click, along with the currency. Results come from the screen dump, the
 * log, the profile and the AvatarItemUI components found in the scene. The last test swaps
 * Purchaser's private static m_StoreController by reflection and puts it back.
 */
using System.Linq;
using System.Reflection;
using Xunit;

public class ShopTests
{
    // Store positions in MainStore (title.json): Man01 costs 250 silver or 3 gold, Devil only 20 gold.
    private const int Man01 = 1;
    private const int Devil = 16;

    [Fact]
    public void ACostumeBoughtWithSilverIsChargedGrantedAndShownUnlocked()
    {
        string data = Play.StartAtMenu();
        Play.Do("click TopPanel.OnShopClick", "wait 1");
        Assert.Contains("Content/Man01/_silverCostText: 250", Play.Screen());

        // The 500 silver held at the menu, minus the 250 price, leaves 250.
        Play.Do("click ScrShop.ClickOnAvatarItem " + Man01 + " Silver", "click InfoPopup.OnAccept", "wait 2");
        string screen = Play.Screen();
        Assert.Contains("popup: Grant", screen);
        Assert.Contains("TopPanel/Silver/SilverCoins: 250", screen);
        Assert.Contains(CostumePreset.Man01, ProfileManager.GetCurrentProfile().CostumeProgress);

        // A restart from the same data path shows the purchase was kept: the balance is 250, there
        // is no Man01 tile under Content, and Man02 is still on sale.
        Play.Start(data);
        Play.Do("click TopPanel.OnShopClick", "wait 1");
        screen = Play.Screen();
        Assert.Contains("TopPanel/Silver/SilverCoins: 250", screen);
        Assert.DoesNotContain("Content/Man01/", screen);
        Assert.Contains("Content/Man02/_silverCostText: 250", screen);
        // Single fails unless exactly one tile carries Man01, and both of that tile's price
        // buttons must be hidden.
        AvatarItemUI tile = UnityEngine.Object.FindObjectsOfType<AvatarItemUI>().Single(t => t._costume == CostumePreset.Man01);
        Assert.False(tile.SilverCostBtn.gameObject.activeSelf);
        Assert.False(tile.GoldCostBtn.gameObject.activeSelf);
    }

    [Fact]
    public void ACostumeForMoreGoldThanHeldIsRefusedAndNothingIsCharged()
    {
        Play.StartAtMenu();
        // Devil costs 20 gold against the 5 held. The refusal comes with the NO_COINS popup, and
        // no BuyItemWithVirtualCurrency call reaches the log.
        Play.Do("click TopPanel.OnShopClick", "wait 1", "click ScrShop.ClickOnAvatarItem " + Devil + " Gold", "wait 1");

        string screen = Play.Screen();
        Assert.Contains("PopUpManager/InfoPopup/_title: " + UIStrings.NO_COINS, screen);
        Assert.Contains("TopPanel/Gold/GoldCoins: 5", screen);
        Assert.DoesNotContain("BuyItemWithVirtualCurrency", Play.Log);
        Assert.DoesNotContain(CostumePreset.Devil, ProfileManager.GetCurrentProfile().CostumeProgress);
    }

    [Fact]
    public void TheCurrentCampaignBossIsNotForSale()
    {
        Play.StartAtMenu();
        // The campaign screen is opened and closed before the shop, and the opponent read next
        // must be non-empty for the check to mean anything.
        Play.Do("click ScrMain.OnCampaign", "wait 2", "click ScrCampaign.OnBack", "click TopPanel.OnShopClick", "wait 1");

        string boss = ProfileManager.GetCurrentProfile().CurrentCampaign.opponent;
        Assert.False(string.IsNullOrEmpty(boss));
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AvatarItemUI>(), t => t._costume.ToString() == boss);
        // There are 44 tiles in all, and none carries the boss's costume, compared by the
        // costume's ToString.
        Assert.Equal(44, UnityEngine.Object.FindObjectsOfType<AvatarItemUI>().Length);
    }

    [Fact]
    public void ACoinPackForSilverAddsItsGoldOnceThePopupCloses()
    {
        Play.StartAtMenu();
        Play.Do("click TopPanel.OnShopClick", "wait 1", "click ScrShop.OnCoinTabClick true", "wait 1");
        Assert.Contains("PackageItemPrefab(Clone)/_currencyCostText: 300", Play.Screen());

        // Silver goes from 500 to 200 for the 300 price, and gold from 5 to 8 once the grant popup
        // is closed.
        Play.Do("click PackageItemUI#1.SilverCostBtn", "click InfoPopup.OnAccept", "wait 2");
        Assert.Contains("GrantPopup/Body: + 3", Play.Screen());
        Play.Do("click GrantPopup._exitButton", "wait 3");

        string screen = Play.Screen();
        Assert.Contains("TopPanel/Silver/SilverCoins: 200", screen);
        Assert.Contains("TopPanel/Gold/GoldCoins: 8", screen);
    }

    [Fact]
    public void TheCoinsTabShowsItsPacksOnASecondVisit()
    {
        Play.StartAtMenu();
        // The shop is left from the coins tab and reopened, so the packs are checked on the second
        // visit, with no costume content present.
        Play.Do("click TopPanel.OnShopClick", "wait 1", "click ScrShop.OnCoinTabClick true", "wait 1", "click ScrShop.OnBack", "wait 1");
        Play.Do("click TopPanel.OnShopClick", "wait 1", "click ScrShop.OnCoinTabClick true", "wait 1");
        string screen = Play.Screen();
        Assert.Contains("COINSContent/Content/PackageItemPrefab(Clone)/_amountText: +600", screen);
        Assert.DoesNotContain("COSTUMESContent/", screen);
    }

    [Fact]
    public void CoinPacksShowTheirCatalogPricesAndForMoneyFailUnpaid()
    {
        Play.StartAtMenu();
        Play.Do("click TopPanel.OnShopClick", "wait 1", "click ScrShop.OnCoinTabClick true", "wait 1");
        // RM prices in title.json's CurrencyPackages, in cents: 99, 99, 299, 499, 899.
        string prices = string.Join(" ", Play.Screen().Split('\n').Where(l => l.Contains("_priceText: ")).Select(l => l.Split(": ")[1]));
        Assert.Equal("$0.99 $0.99 $2.99 $4.99 $8.99", prices);
        // The money purchase fails in the log with PurchasingUnavailable. No popup opens, and gold
        // stays at 5 on screen and in the profile.
        Play.Do("click PackageItemUI#2.GoldCostBtn", "wait 2");

        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.unity3d.makao2017.10gold', PurchaseFailureReason: PurchasingUnavailable", Play.Log);
        string screen = Play.Screen();
        Assert.DoesNotContain("popup:", screen);
        Assert.Contains("TopPanel/Gold/GoldCoins: 5", screen);
        Assert.Equal(5u, ProfileManager.GetCurrentProfile().GoldCoins);

        // A store that has not finished initializing refuses the purchase and leaves the shop usable.
        var controller = typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static);
        object store = controller.GetValue(null);
        // The saved store is restored right after the click and before any assertion, so a failing
        // check still finds the original controller in place.
        controller.SetValue(null, null);
        Play.Do("click PackageItemUI#2.GoldCostBtn", "wait 2");
        controller.SetValue(null, store);
        Assert.Contains("BuyProductID FAIL. Not initialized.", Play.Log);
        Assert.DoesNotContain("loading indicator", Play.Screen());
    }
}
