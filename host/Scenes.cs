using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The Loader, Menu and Game scenes as their scene files held them.
public static class Scenes
{
    private const BindingFlags Nested = BindingFlags.Public | BindingFlags.NonPublic;

    public static void Register()
    {
        EngineHost.RegisterScene(SceneNames.Loader.ToString(), BuildLoader);
        EngineHost.RegisterScene(SceneNames.Menu.ToString(), BuildMenu);
        EngineHost.RegisterScene(SceneNames.Game.ToString(), BuildGame);
    }

    // Roots are built inactive and switched on together, so every Awake sees its references set.
    private static void Activate(params GameObject[] roots)
    {
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
    }

    private static GameObject Persistent(string name)
    {
        GameObject go = Wiring.Root(name);
        UnityEngine.Object.DontDestroyOnLoad(go);
        return go;
    }

    private static void BuildLoader()
    {
        GameObject eventSystem = Persistent("EventSystem");
        Wiring.Add<EventSystem>(eventSystem);

        GameObject prefabs = Persistent("PrefabManager");
        Prefabs.FillPrefabManager(Wiring.Add<PrefabManager>(prefabs));
        Wiring.FillTree(prefabs);

        GameObject playFab = Persistent("PlayFabManager");
        Wiring.Add<PlayFabManager>(playFab);
        Wiring.FillTree(playFab);

        GameObject popups = Persistent("PopUpManager");
        PopUpManager popUpManager = Wiring.Add<PopUpManager>(popups);
        IList popupList = Wiring.List(popUpManager, "_popupList");
        foreach (Type type in new[] { typeof(InfoPopup), typeof(GrantPopup), typeof(LevelUpPopup), typeof(AddPopup),
            typeof(PlayerInfoPopup), typeof(RateAppPopup), typeof(RewardBoxPopup) })
        {
            var popup = (Popup)Wiring.Make(popups, type.Name, type.Name);
            popupList.Add(popup);
            if (popup is RateAppPopup rate)
            {
                for (int i = 0; i < 5; i++)
                {
                    Wiring.List(rate, "_starImg").Add(Wiring.Make<Image>(popup.gameObject, "Star" + i));
                }
            }
        }
        Wiring.FillTree(popups);

        GameObject audio = Persistent("AudioManager");
        Wiring.Add<AudioManager>(audio);

        GameObject ads = Persistent("AdManager");
        Wiring.Add<AdManager>(ads);

        GameObject purchaser = Persistent("Purchaser");
        Wiring.Add<Purchaser>(purchaser);

        GameObject top = Persistent("TopPanel");
        TopPanel topPanel = Wiring.Add<TopPanel>(top);
        topPanel.SilverCoinsText = Wiring.Label(Coins(top, "Silver"), "SilverCoins");
        topPanel.GoldCoinsText = Wiring.Label(Coins(top, "Gold"), "GoldCoins");
        topPanel.AvatarMiniButton = Wiring.UIObject(top, "AvatarMiniButton");
        Wiring.FillTree(top);

        GameObject particles = Persistent("ParticlesPlayer");
        ParticlesPlayer particlesPlayer = Wiring.Add<ParticlesPlayer>(particles);
        Type fxType = typeof(ParticlesPlayer).GetNestedType("ParticleFX", Nested);
        IList fxList = Wiring.List(particlesPlayer, "_particlesFx");
        for (int i = 0; i < (int)FxType.Count; i++)
        {
            GameObject fx = Wiring.Child(particles, ((FxType)i).ToString());
            fx.SetActive(false);
            fxList.Add(Wiring.Data(fxType, "_type", (FxType)i, "_particles", Wiring.Add<ParticleSystem>(fx)));
        }
        Wiring.FillTree(particles);

        GameObject loader = Persistent("Loader");
        Wiring.Add<Loader>(loader);
        Wiring.FillTree(loader);

        Activate(eventSystem, prefabs, playFab, popups, audio, ads, purchaser, top, particles, loader);
    }

    private static GameObject Coins(GameObject parent, string name)
    {
        GameObject holder = Wiring.Child(parent, name);
        Wiring.Add<Image>(holder);
        Wiring.Add<AnimationExtension>(holder);
        return holder;
    }

    private static readonly (ScrType, Type)[] MenuScreens =
    {
        (ScrType.Main, typeof(ScrMain)), (ScrType.Campaign, typeof(ScrCampaign)), (ScrType.MultiPlayer, typeof(ScrMultiplayer)),
        (ScrType.Login, typeof(ScrLogin)), (ScrType.Top50, typeof(ScrTop50)), (ScrType.Shop, typeof(ScrShop)),
        (ScrType.Help, typeof(ScrHelp)), (ScrType.Friends, typeof(ScrFriends)), (ScrType.League, typeof(ScrLeague)),
        (ScrType.Profile, typeof(ScrProfile)), (ScrType.Credits, typeof(ScrInfo)), (ScrType.Quests, typeof(ScrQuests)),
    };

    private static void BuildMenu()
    {
        GameObject root = Wiring.Root("MainMenu");
        Wiring.Add<Canvas>(root);
        MainMenu menu = Wiring.Add<MainMenu>(root);
        IList screens = Wiring.List(menu, "_UIScreens");
        foreach ((ScrType type, Type scrType) in MenuScreens)
        {
            GameObject go = Wiring.Child(root, scrType.Name);
            Scr scr = (Scr)Wiring.Add(go, scrType);
            screens.Add(new UIPanel { Type = type, Screen = scr });
            FillScreen(scr);
        }
        Wiring.FillTree(root);
        Activate(root);
    }

    private static void FillScreen(Scr scr)
    {
        GameObject go = scr.gameObject;
        switch (scr)
        {
            case ScrMain _:
                foreach (string name in new[] { "Skirmish", "Campaign", "Multiplayer", "Shop", "Rules", "Top50" })
                {
                    Wiring.Make<Button>(go, name);
                }
                break;
            case ScrShop shop:
                Tabs(shop, ScrTab.TabType.COSTUMES, ScrTab.TabType.COINS);
                shop.PackageItems = new List<PackageItem>
                {
                    Package(CurrencyType.Silver, 600, Purchaser.kProductID0Consumable),
                    Package(CurrencyType.Gold, 3, Purchaser.kProductID1Consumable),
                    Package(CurrencyType.Gold, 10, Purchaser.kProductID2Consumable),
                    Package(CurrencyType.Gold, 20, Purchaser.kProductID3Consumable),
                    Package(CurrencyType.Gold, 40, Purchaser.kProductID4Consumable),
                };
                break;
            case ScrProfile profile:
                Tabs(profile, ScrTab.TabType.PROFILE, ScrTab.TabType.CATALOG, ScrTab.TabType.CARDS, ScrTab.TabType.COLLETCTION);
                Type toggleType = typeof(ScrProfile).GetNestedType("CostumeToggle", Nested);
                GameObject presets = Wiring.Child(go, "Presets");
                Wiring.Set(profile, "_presetToggleGroup", Wiring.Add<ToggleGroup>(presets));
                IList toggles = Wiring.List(profile, "Toggles");
                for (int i = 0; i < (int)CostumePart.Count; i++)
                {
                    Toggle toggle = Wiring.Make<Toggle>(presets, ((CostumePart)i).ToString());
                    toggles.Add(Wiring.Data(toggleType, "Toggle", toggle, "Type", (CostumePart)i));
                }
                Wiring.Fill(profile);
                var catalogItem = ((GameObject)Wiring.Get(profile, "AvatarCatalogPrefab")).GetComponent<CatalogItem>();
                ((TMPro.TextMeshProUGUI)Wiring.Get(catalogItem, "_question")).text = "?";
                break;
            case ScrFriends friends:
                Tabs(friends, ScrTab.TabType.FRIENDLIST, ScrTab.TabType.ROOMLIST);
                go.transform.Find("Tabs/FRIENDLIST").GetComponent<Toggle>().onValueChanged.AddListener(friends.OnFriendListClick);
                go.transform.Find("Tabs/ROOMLIST").GetComponent<Toggle>().onValueChanged.AddListener(friends.OnRoomListClick);
                break;
            case ScrLogin login:
                // The choice buttons sit on the select panel, which the login form replaces.
                login._selectPanel = Wiring.UIObject(go, "SelectPanel");
                foreach (string name in new[] { "_fbLabel", "_loginLabel", "_registerLabel" })
                {
                    Wiring.Set(login, name, Wiring.Label(login._selectPanel, name));
                }
                break;
            case ScrLeague league:
                Tabs(league, ScrTab.TabType.PLAY_LEAUGE, ScrTab.TabType.LEADERBOARD);
                break;
            case ScrTop50 top50:
                Tabs(top50, ScrTab.TabType.TOP_50, ScrTab.TabType.AROUND);
                go.transform.Find("Tabs/TOP_50").GetComponent<Toggle>().onValueChanged.AddListener(top50.OnClickTop50);
                go.transform.Find("Tabs/AROUND").GetComponent<Toggle>().onValueChanged.AddListener(top50.OnClickAroundMe);
                break;
            case ScrCampaign campaign:
                var stars = new Sprite[4];
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i] = Wiring.NamedArt("Stars" + i);
                }
                Wiring.Set(campaign, "_stars", stars);
                Wiring.Fill(campaign);
                var stage = (GameObject)Wiring.Get(campaign, "_stagePrefab");
                ((Image)Wiring.Get(stage.GetComponent<StageButton>(), "_lockImage")).sprite = Wiring.NamedArt("Locked");
                break;
            case ScrHelp help:
                GameObject rules = Wiring.Child(go, "Rules");
                Wiring.Add<ScrollRect>(rules);
                Wiring.Add<UnityEngine.UI.Extensions.HorizontalScrollSnap>(rules);
                IList ruleList = Wiring.List(help, "_rules");
                for (int i = 0; i < (int)FunctionType.Count; i++)
                {
                    ruleList.Add(new RuleUI { ruleType = (FunctionType)i, color = new Color32(255, 255, 255, 255) });
                }
                break;
        }
    }

    private static PackageItem Package(CurrencyType type, int amount, string productId)
    {
        return new PackageItem { Icon = Wiring.Sprite(), Type = type, Amount = amount, ProductID = productId };
    }

    // A tabbed screen: the toggles under its ToggleGroup and a scrolling content per tab.
    private static void Tabs(ScrTab screen, params ScrTab.TabType[] types)
    {
        Type tabType = typeof(ScrTab).GetNestedType("Tab", Nested);
        GameObject bar = Wiring.Child(screen.gameObject, "Tabs");
        ToggleGroup group = Wiring.Add<ToggleGroup>(bar);
        Wiring.Set(screen, "_toggleGroup", group);
        IList tabs = Wiring.List(screen, "_tabs");
        foreach (ScrTab.TabType type in types)
        {
            Toggle toggle = Wiring.Make<Toggle>(bar, type.ToString());
            toggle.group = group;
            GameObject content = Wiring.Child(screen.gameObject, type + "Content");
            Wiring.Add<CanvasGroup>(content);
            Wiring.Add<ScrollRect>(content);
            tabs.Add(Wiring.Data(tabType, "_type", type, "_toggle", toggle, "_content", content));
        }
    }

    private static void BuildGame()
    {
        GameObject cameraObject = Wiring.Root("Main Camera");
        Camera camera = Wiring.Add<Camera>(cameraObject);

        GameObject gameplay = Wiring.Root("Gameplay");
        Wiring.Add<Gameplay>(gameplay).GetComponent<PhotonView>().viewID = 1;

        GameObject players = Wiring.Root("PlayerManager");
        Wiring.Add<PlayerManager>(players);

        GameObject ui = Wiring.Root("UIManager");
        UIManager manager = Wiring.Add<UIManager>(ui);
        manager.GetComponent<PhotonView>().viewID = 2;
        manager.GetComponent<Canvas>().worldCamera = camera;
        Wiring.Set(manager, "_bgColors", new[] { new Color(0.1f, 0.4f, 0.2f, 1f), new Color(0.4f, 0.1f, 0.1f, 1f) });
        Wiring.Set(manager, "_background", Wiring.Make<Image>(ui, "Background"));

        manager._panels = new List<Panel>();
        for (int i = 0; i < 4; i++)
        {
            Panel panel = Wiring.Make<Panel>(ui, "Panel" + i);
            panel.PlayerHandLayout = Wiring.Make<RadialLayout>(panel.gameObject, "Hand");
            manager._panels.Add(panel);
        }

        Wiring.Set(manager, "_deck", Wiring.Make<Deck>(ui, "Deck"));
        Wiring.Set(manager, "_discardPile", Wiring.Make<DiscardPile>(ui, "DiscardPile"));
        Wiring.Set(manager, "RankDemandPanel", Wiring.Make<RankDemandPanel>(ui, "RankDemandPanel"));
        Wiring.Set(manager, "SuitDemandPanel", Wiring.Make<SuitDemandPanel>(ui, "SuitDemandPanel"));

        ScrWinner winner = Wiring.Make<ScrWinner>(ui, "ScrWinner");
        winner.WinnerContainers = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            winner.WinnerContainers[i] = Wiring.Child(winner.gameObject, "Seat" + i);
        }
        Wiring.Set(manager, "WinnerBoard", winner);

        EncouragementMessages messages = Wiring.Make<EncouragementMessages>(ui, "EncouragementMessages");
        IList list = Wiring.List(messages, "_messages");
        foreach (EncouragementType type in Enum.GetValues(typeof(EncouragementType)))
        {
            list.Add(new EncouragementMessages.Encouragement { Type = type, Sprite = Wiring.Sprite() });
        }
        Wiring.Set(manager, "_encouragementMessages", messages);

        TutorialSteps.Fill(Wiring.Make<GameTutorialManager>(ui, "GameTutorialManager"));
        Wiring.FillTree(ui);
        Wiring.FillTree(gameplay);
        Wiring.FillTree(players);
        manager._panels.ForEach(p => p.Indicator.sprite = Wiring.NamedArt("Turn"));

        Activate(cameraObject, ui, players, gameplay);
    }
}
