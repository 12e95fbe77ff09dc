/*
 * Builds the Loader, Menu and Game scenes in code and registers each builder with EngineHost under
 * its SceneNames name. A builder creates root objects inactive, adds the game's components and
 * sets the fields that need specific values through Wiring; FillTree then fills the rest. Finally
 * it passes its roots to Activate. Activate attaches the handlers named in Listeners to each
 * root's controls and then switches that root on, one root after another in argument order. The
 * Loader's roots are marked DontDestroyOnLoad, so its managers outlive the scene changes to Menu
 * and Game. Some handlers are wired directly where their controls are made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The Loader, Menu and Game scenes as their scene files held them.
public static class Scenes
{
    /// <summary>
    /// These flags make GetNestedType find nested types whether they are public or not, such as
    /// ParticleFX, CostumeToggle and Tab.
    /// </summary>
    private const BindingFlags Nested = BindingFlags.Public | BindingFlags.NonPublic;

    public static void Register()
    {
        // The names come from SceneNames, the same values GameHost loads and waits on.
        EngineHost.RegisterScene(SceneNames.Loader.ToString(), BuildLoader);
        EngineHost.RegisterScene(SceneNames.Menu.ToString(), BuildMenu);
        EngineHost.RegisterScene(SceneNames.Game.ToString(), BuildGame);
    }

    // The persistent listeners of the scene files on the controls that FillTree makes: the owner's
    // type, its field holding the Button (or its GameObject), Toggle, Scrollbar or input field, and
    // the owner's handler.
    private static readonly (Type, string, string)[] Listeners =
    {
        (typeof(InfoPopup), "_acceptButton", nameof(InfoPopup.OnAccept)),
        (typeof(InfoPopup), "_declineButton", nameof(InfoPopup.OnDecline)),
        (typeof(GrantPopup), "_exitButton", nameof(GrantPopup.ShowNextPopup)),
        (typeof(LevelUpPopup), "ExitBtn", nameof(LevelUpPopup.Hide)),
        (typeof(AddPopup), "_stringField", nameof(AddPopup.OnFriendNameFieldEdit)),
        (typeof(AddPopup), "_addButton", nameof(AddPopup.OnAddFriend)),
        (typeof(RateAppPopup), "_accpetButton", nameof(RateAppPopup.OnRateAppClick)),
        (typeof(TopPanel), "AvatarMiniButton", nameof(TopPanel.OnAvatarClick)),
        (typeof(ScrProfile), "NextSkinButton", nameof(ScrProfile.OnNext)),
        (typeof(ScrProfile), "PreviousSkinButton", nameof(ScrProfile.OnPrevious)),
        (typeof(ScrFriends), "_rightBtn", nameof(ScrFriends.OnAddButtonClick)),
        (typeof(ScrFriends), "_refreshBtn", nameof(ScrFriends.OnRefreshClick)),
        (typeof(ScrInfo), "_policyBtn", nameof(ScrInfo.OnPrivacyPolicyClick)),
        (typeof(ScrInfo), "_rulesBtn", nameof(ScrInfo.OnTermsOfUseClick)),
        (typeof(ScrInfo), "_infoBtn", nameof(ScrInfo.OnInfoClick)),
        (typeof(ScrQuests), "_rewardButton", nameof(ScrQuests.OnRewardClick)),
        (typeof(UIManager), "AcceptButton", nameof(UIManager.OnAcceptButtonClick)),
        (typeof(UIManager), "_skipAnimationBtn", nameof(UIManager.OnSkipAnimationClick)),
        (typeof(UIManager), "Scrollbar", nameof(UIManager.OnSlide)),
        (typeof(TutorialManager), "_skipButton", nameof(TutorialManager.OnSkipClick)),
        (typeof(TutorialManager), "_nextButton", nameof(TutorialManager.OnNextClick)),
        (typeof(ScrWinner), "_homeBtn", nameof(ScrWinner.OnHomeClick)),
        (typeof(ScrWinner), "_restartBtn", nameof(ScrWinner.OnRestartClick)),
        (typeof(WaitForOthersPanel), "_startBtn", nameof(WaitForOthersPanel.StartGame)),
    };

    // Roots are built inactive and switched on together, so every Awake sees its references set.
    private static void Activate(params GameObject[] roots)
    {
        // Listeners are added to every component under the root, inactive ones included, before
        // that root is activated. A component that matches several entries gets all of them.
        foreach (GameObject root in roots)
        {
            foreach (Component owner in root.GetComponentsInChildren<Component>(true))
            {
                foreach ((Type type, string field, string handler) in Listeners)
                {
                    // IsInstanceOfType also matches subclasses of a listed owner type.
                    if (type.IsInstanceOfType(owner))
                    {
                        Listen(Wiring.Get(owner, field), owner, handler);
                    }
                }
            }
            root.SetActive(true);
        }
    }

    // Adds the owner's handler to the control's onClick, or to its onValueChanged.
    private static void Listen(object control, Component owner, string handler)
    {
        // A field holding a GameObject, such as TopPanel.AvatarMiniButton, is resolved to that
        // object's Button.
        if (control is GameObject go)
        {
            control = go.GetComponent<Button>();
        }
        // onClick is preferred, and onValueChanged is used when there is none, as with a Toggle, a
        // Scrollbar or an input field.
        object evt = (control.GetType().GetProperty("onClick") ?? control.GetType().GetProperty("onValueChanged")).GetValue(control);
        MethodInfo add = evt.GetType().GetMethod("AddListener");
        // The delegate type is taken from AddListener's own parameter, so it matches both
        // UnityAction and UnityAction<T>. CreateDelegate binds the owner's method by name and
        // throws if the signature does not fit.
        add.Invoke(evt, new object[] { Delegate.CreateDelegate(add.GetParameters()[0].ParameterType, owner, handler) });
    }

    /// <summary>
    /// Makes a root object and marks it DontDestroyOnLoad, so it survives the loads of the Menu and
    /// Game scenes.
    /// </summary>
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
        // This uses the templates that Prefabs.Register made, which GameHost.Start registers
        // before loading this scene.
        Prefabs.FillPrefabManager(Wiring.Add<PrefabManager>(prefabs));
        Wiring.FillTree(prefabs);

        GameObject playFab = Persistent("PlayFabManager");
        Wiring.Add<PlayFabManager>(playFab);
        Wiring.FillTree(playFab);

        GameObject popups = Persistent("PopUpManager");
        PopUpManager popUpManager = Wiring.Add<PopUpManager>(popups);
        IList popupList = Wiring.List(popUpManager, "_popupList");
        // Each popup type gets its own child, named after the type and carrying that component,
        // and is added to _popupList.
        foreach (Type type in new[] { typeof(InfoPopup), typeof(GrantPopup), typeof(LevelUpPopup), typeof(AddPopup),
            typeof(PlayerInfoPopup), typeof(RateAppPopup), typeof(RewardBoxPopup) })
        {
            var popup = (Popup)Wiring.Make(popups, type.Name, type.Name);
            popupList.Add(popup);
            if (popup is RateAppPopup rate)
            {
                // RateAppPopup also gets five star Images, Star0 to Star4, added to its _starImg
                // list.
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
        // Each coin holder carries an Image and an AnimationExtension, and its label is made under
        // it.
        topPanel.SilverCoinsText = Wiring.Label(Coins(top, "Silver"), "SilverCoins");
        topPanel.GoldCoinsText = Wiring.Label(Coins(top, "Gold"), "GoldCoins");
        topPanel.AvatarMiniButton = Wiring.UIObject(top, "AvatarMiniButton");
        Wiring.FillTree(top);
        // The settings menu's buttons open the top panel's screens.
        topPanel.SettingBtn.Info.onClick.AddListener(topPanel.OnInfoClick);
        topPanel.SettingBtn.Shop.onClick.AddListener(topPanel.OnShopClick);

        GameObject particles = Persistent("ParticlesPlayer");
        ParticlesPlayer particlesPlayer = Wiring.Add<ParticlesPlayer>(particles);
        // ParticleFX is a nested type, found with the Nested flags.
        Type fxType = typeof(ParticlesPlayer).GetNestedType("ParticleFX", Nested);
        IList fxList = Wiring.List(particlesPlayer, "_particlesFx");
        // Each FxType below Count gets an inactive child with a ParticleSystem, stored as
        // ParticleFX data whose _type and _particles are set.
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

        // All ten persistent roots are activated only after every one of them is built and wired.
        Activate(eventSystem, prefabs, playFab, popups, audio, ads, purchaser, top, particles, loader);
    }

    private static GameObject Coins(GameObject parent, string name)
    {
        GameObject holder = Wiring.Child(parent, name);
        Wiring.Add<Image>(holder);
        Wiring.Add<AnimationExtension>(holder);
        return holder;
    }

    /// <summary>
    /// Each menu screen type is paired with its Scr component. Credits is served by ScrInfo.
    /// </summary>
    private static readonly (ScrType, Type)[] MenuScreens =
    {
        (ScrType.Main, typeof(ScrMain)), (ScrType.Campaign, typeof(ScrCampaign)), (ScrType.MultiPlayer, typeof(ScrMultiplayer)),
        (ScrType.Login, typeof(ScrLogin)), (ScrType.Top50, typeof(ScrTop50)), (ScrType.Shop, typeof(ScrShop)),
        (ScrType.Help, typeof(ScrHelp)), (ScrType.Friends, typeof(ScrFriends)), (ScrType.League, typeof(ScrLeague)),
        (ScrType.Profile, typeof(ScrProfile)), (ScrType.Credits, typeof(ScrInfo)), (ScrType.Quests, typeof(ScrQuests)),
    };

    /// <summary>
    /// Each MenuScreens entry becomes a child with its screen component, registered in _UIScreens
    /// as a UIPanel. FillScreen adds that screen's controls before FillTree runs.
    /// </summary>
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

    /// <summary>
    /// Cases match on the runtime type. Screens without a case get no extra controls.
    /// </summary>
    private static void FillScreen(Scr scr)
    {
        GameObject go = scr.gameObject;
        switch (scr)
        {
            case ScrMain main:
                // ScrMain gets six named buttons, each wired to its handler here rather than
                // through Listeners.
                foreach ((string name, UnityAction handler) in new (string, UnityAction)[] { ("Skirmish", main.OnSkirmish), ("Campaign", main.OnCampaign),
                    ("Multiplayer", main.OnMultiGameClick), ("Shop", main.OnShopClick), ("Rules", main.OnRulesClick), ("Top50", main.OnStatisticsClick) })
                {
                    Wiring.Make<Button>(go, name).onClick.AddListener(handler);
                }
                break;
            case ScrShop shop:
                Tabs(shop, (ScrTab.TabType.COSTUMES, shop.OnCostumeTabClick), (ScrTab.TabType.COINS, shop.OnCoinTabClick));
                // There are five shop packages, one silver and four gold, each tied to a Purchaser
                // product id constant.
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
                Tabs(profile, (ScrTab.TabType.PROFILE, profile.OnClickProfile), (ScrTab.TabType.CATALOG, profile.OnClickCatalog),
                    (ScrTab.TabType.CARDS, profile.OnClickCards), (ScrTab.TabType.COLLETCTION, profile.OnClickCollection));
                Type toggleType = typeof(ScrProfile).GetNestedType("CostumeToggle", Nested);
                GameObject presets = Wiring.Child(go, "Presets");
                ToggleGroup presetGroup = Wiring.Add<ToggleGroup>(presets);
                Wiring.Set(profile, "_presetToggleGroup", presetGroup);
                IList toggles = Wiring.List(profile, "Toggles");
                // The handlers are indexed by CostumePart value, so this array's order and length
                // must match CostumePart up to Count.
                UnityAction<bool>[] parts = { profile.OnHair, profile.OnEyes, profile.OnMouth, profile.OnGlass, profile.OnFace };
                for (int i = 0; i < (int)CostumePart.Count; i++)
                {
                    Toggle toggle = GroupToggle(presets, ((CostumePart)i).ToString(), presetGroup, parts[i]);
                    toggles.Add(Wiring.Data(toggleType, "Toggle", toggle, "Type", (CostumePart)i));
                }
                // The profile is filled before AvatarCatalogPrefab is read, and that prefab's
                // CatalogItem then gets "?" as its _question text.
                Wiring.Fill(profile);
                var catalogItem = ((GameObject)Wiring.Get(profile, "AvatarCatalogPrefab")).GetComponent<CatalogItem>();
                ((TMPro.TextMeshProUGUI)Wiring.Get(catalogItem, "_question")).text = "?";
                break;
            case ScrFriends friends:
                Tabs(friends, (ScrTab.TabType.FRIENDLIST, friends.OnFriendListClick), (ScrTab.TabType.ROOMLIST, friends.OnRoomListClick));
                break;
            case ScrLogin login:
                // The choice buttons sit on the select panel, which the login form replaces.
                login._selectPanel = Wiring.UIObject(go, "SelectPanel");
                foreach (string name in new[] { "_fbLabel", "_loginLabel", "_registerLabel" })
                {
                    Wiring.Set(login, name, Wiring.Label(login._selectPanel, name));
                }
                // The "Forgot password?" label is the text of its button.
                login._loginPanel = Wiring.Make<hqSignIn.LoginPanel>(go, "_loginPanel");
                Button forgot = Wiring.Make<Button>(login._loginPanel.gameObject, "_forgotPasswordButton");
                Wiring.Set(login._loginPanel, "_forgotPasswordButton", forgot);
                Wiring.Set(login._loginPanel, "_forgotPasswordLabel", forgot.GetComponentInChildren<TextMeshProUGUI>(true));
                forgot.onClick.AddListener(login._loginPanel.OnForgotPasswordClick);
                break;
            case ScrLeague league:
                // Top 10 and Around me both show the leaderboard tab.
                Tabs(league, (ScrTab.TabType.PLAY_LEAUGE, league.OnClickPlay), (ScrTab.TabType.LEADERBOARD, league.OnClickTop10LvPlayers));
                // AROUND_ME joins the bar and ToggleGroup that Tabs just made, but has no content
                // or entry of its own. Find("Tabs") depends on Tabs having run first.
                GroupToggle(go.transform.Find("Tabs").gameObject, "AROUND_ME", (ToggleGroup)Wiring.Get(league, "_toggleGroup"), league.OnClickAroundMeLvPlayers);
                break;
            case ScrTop50 top50:
                Tabs(top50, (ScrTab.TabType.TOP_50, top50.OnClickTop50), (ScrTab.TabType.AROUND, top50.OnClickAroundMe));
                break;
            case ScrCampaign campaign:
                // Four star sprites, named Stars0 to Stars3, go into _stars.
                var stars = new Sprite[4];
                for (int i = 0; i < stars.Length; i++)
                {
                    stars[i] = Wiring.NamedArt("Stars" + i);
                }
                Wiring.Set(campaign, "_stars", stars);
                // The campaign is filled before _stagePrefab is read, and the lock image of that
                // prefab's StageButton gets the "Locked" art.
                Wiring.Fill(campaign);
                var stage = (GameObject)Wiring.Get(campaign, "_stagePrefab");
                ((Image)Wiring.Get(stage.GetComponent<StageButton>(), "_lockImage")).sprite = Wiring.NamedArt("Locked");
                break;
            case ScrHelp help:
                GameObject rules = Wiring.Child(go, "Rules");
                Wiring.Add<ScrollRect>(rules);
                Wiring.Add<UnityEngine.UI.Extensions.HorizontalScrollSnap>(rules);
                IList ruleList = Wiring.List(help, "_rules");
                // Only the functions the game has rule texts for (UIStrings.RULE_<FUNCTION>).
                for (int i = 0; i < (int)FunctionType.Count; i++)
                {
                    // A FunctionType value X is included only when UIStrings has a property named
                    // RULE_ followed by X in upper case. Its color is opaque white.
                    if (typeof(UIStrings).GetProperty("RULE_" + ((FunctionType)i).ToString().ToUpper()) != null)
                    {
                        ruleList.Add(new RuleUI { ruleType = (FunctionType)i, color = new Color32(255, 255, 255, 255) });
                    }
                }
                break;
        }
    }

    private static PackageItem Package(CurrencyType type, int amount, string productId)
    {
        return new PackageItem { Icon = Wiring.Sprite(), Type = type, Amount = amount, ProductID = productId };
    }

    // A tabbed screen: the toggles under its ToggleGroup, each with its handler, and a scrolling content per tab.
    private static void Tabs(ScrTab screen, params (ScrTab.TabType, UnityAction<bool>)[] handlers)
    {
        // For each handler, a toggle joins the group on a "Tabs" child, and a "<type>Content"
        // child gets a CanvasGroup and a ScrollRect. Tab data recording _type, _toggle and
        // _content is added to _tabs.
        Type tabType = typeof(ScrTab).GetNestedType("Tab", Nested);
        GameObject bar = Wiring.Child(screen.gameObject, "Tabs");
        ToggleGroup group = Wiring.Add<ToggleGroup>(bar);
        Wiring.Set(screen, "_toggleGroup", group);
        IList tabs = Wiring.List(screen, "_tabs");
        foreach ((ScrTab.TabType type, UnityAction<bool> handler) in handlers)
        {
            Toggle toggle = GroupToggle(bar, type.ToString(), group, handler);
            GameObject content = Wiring.Child(screen.gameObject, type + "Content");
            Wiring.Add<CanvasGroup>(content);
            Wiring.Add<ScrollRect>(content);
            tabs.Add(Wiring.Data(tabType, "_type", type, "_toggle", toggle, "_content", content));
        }
    }

    /// <summary>
    /// Makes a named Toggle under the parent, puts it in the group and adds the handler to
    /// onValueChanged.
    /// </summary>
    private static Toggle GroupToggle(GameObject parent, string name, ToggleGroup group, UnityAction<bool> handler)
    {
        Toggle toggle = Wiring.Make<Toggle>(parent, name);
        toggle.group = group;
        toggle.onValueChanged.AddListener(handler);
        return toggle;
    }

    private static void BuildGame()
    {
        GameObject cameraObject = Wiring.Root("Main Camera");
        Camera camera = Wiring.Add<Camera>(cameraObject);

        GameObject gameplay = Wiring.Root("Gameplay");
        // Gameplay and UIManager get view ids 1 and 2, so their two PhotonViews stay distinct.
        Wiring.Add<Gameplay>(gameplay).GetComponent<PhotonView>().viewID = 1;

        GameObject players = Wiring.Root("PlayerManager");
        Wiring.Add<PlayerManager>(players);

        GameObject ui = Wiring.Root("UIManager");
        UIManager manager = Wiring.Add<UIManager>(ui);
        manager.GetComponent<PhotonView>().viewID = 2;
        // The UI canvas renders against this scene's camera.
        manager.GetComponent<Canvas>().worldCamera = camera;
        Wiring.Set(manager, "_bgColors", new[] { new Color(0.1f, 0.4f, 0.2f, 1f), new Color(0.4f, 0.1f, 0.1f, 1f) });
        Wiring.Set(manager, "_background", Wiring.Make<Image>(ui, "Background"));

        manager._panels = new List<Panel>();
        // Four seats each get a Panel with a RadialLayout hand. Panel 0 is the local player's
        // seat, the one PlayCard uses.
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
        // The winner board gets one container per seat, Seat0 to Seat3.
        winner.WinnerContainers = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            winner.WinnerContainers[i] = Wiring.Child(winner.gameObject, "Seat" + i);
        }
        Wiring.Set(manager, "WinnerBoard", winner);

        EncouragementMessages messages = Wiring.Make<EncouragementMessages>(ui, "EncouragementMessages");
        IList list = Wiring.List(messages, "_messages");
        // There is one encouragement entry, with a generated sprite, for each EncouragementType
        // value.
        foreach (EncouragementType type in Enum.GetValues(typeof(EncouragementType)))
        {
            list.Add(new EncouragementMessages.Encouragement { Type = type, Sprite = Wiring.Sprite() });
        }
        Wiring.Set(manager, "_encouragementMessages", messages);

        TutorialSteps.Fill(Wiring.Make<GameTutorialManager>(ui, "GameTutorialManager"));
        Wiring.FillTree(ui);
        Wiring.FillTree(gameplay);
        Wiring.FillTree(players);
        // Each panel's Indicator is read after the FillTree calls and given the "Turn" art.
        manager._panels.ForEach(p => p.Indicator.sprite = Wiring.NamedArt("Turn"));

        // The roots are switched on in this order: camera, UI, players, gameplay.
        Activate(cameraObject, ui, players, gameplay);
    }
}
