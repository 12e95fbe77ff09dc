/*
 * Profile screen with profile, catalog, cards and collection tabs, where the player swaps owned
 * costume presets per body part, browses all costumes and picks a deck. Edits stay on the avatar
 * controller and in the selected-deck field, and the Next button is enabled only while either
 * differs from the stored profile. Next writes them into the profile and asks PlayFab to customize
 * the player; only on success is the profile saved locally and the main screen shown. The catalog
 * and deck tabs are built on first open, and the catalog is destroyed on Hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab;

public class ScrProfile : ScrTab {

    #region REGION_MAIN_METHODS

    public Button NextButton;

    /// <summary>
    /// Next starts disabled because nothing has been edited yet; it is re-evaluated after each
    /// successful skin or deck change.
    /// </summary>
    void Awake() {
        NextButton.onClick.AddListener(OnNextButtonClick);
        NextButton.interactable = false;
    }

    [SerializeField] private GameObject AvatarCatalogPrefab;
    [SerializeField] private GameObject CatalogShelfPrefab;
    [SerializeField] private GameObject DeckPanelPrefab;

    [SerializeField] private AvatarController Avatar;

    List<CatalogItem> _catalogItems;
    List<DeckPanel> _deckPanels;

    /// <summary>
    /// Returns early when the catalog is already built. DestroyCatalog on Hide clears the list,
    /// which forces a rebuild on the next visit.
    /// </summary>
    private void PopulateCatalogTab() {

        if (_catalogItems != null && _catalogItems.Count > 0) {
            return;
        }

        Loader.ShowLoadingIndicator();

        Transform content = GetTabByType(TabType.CATALOG).Content.GetComponent<ScrollRect>().content;
        _catalogItems = new List<CatalogItem>();

        List<CostumePreset> progress = ProfileManager.GetCurrentProfile().CostumeProgress;

        // Загружаем по 3 костюма Бандоса
        List<CostumePreset> presets = new List<CostumePreset>();
        // Every preset from 0 up to CostumePreset.Count is listed, then sorted by rarity; OrderBy
        // is stable, so presets of equal rarity keep their enum order.
        for (int i = 0; i < (int)CostumePreset.Count; i++) {
            presets.Add((CostumePreset)i);
        }
        presets = presets.OrderBy(x => PrefabManager.GetCostumeRarity(x)).ToList<CostumePreset>();

        int shelfIndex = 0;
        for (int i = 0; i < presets.Count; i++) {

            // A shelf background starts at every third item and is placed by hand, outside the
            // layout. Shelf n sits at y = -362.5 - 390n, so items 0-2 share the shelf at -362.5
            // and items 3-5 the one at -752.5.
            if (i % 3 == 0) {
                GameObject shelf = Instantiate(CatalogShelfPrefab, content);
                shelf.AddComponent<LayoutElement>().ignoreLayout = true;
                Vector2 pos = new Vector2(0, -362.5f - shelfIndex * 390);
                shelf.GetComponent<RectTransform>().anchoredPosition = pos;
                shelfIndex++;
            }

            GameObject item = Instantiate(AvatarCatalogPrefab, content);
            CatalogItem avatarItem = item.GetComponent<CatalogItem>();
            avatarItem.Init(presets[i], PrefabManager.GetCostumeRarity(presets[i]));

            // Costumes missing from the player's progress list are still shown, only faded.
            if (!progress.Contains(presets[i])) {
                avatarItem.Fade();
            }

            _catalogItems.Add(avatarItem);
        }

        Loader.HideLoadingIndicator();
    }

    /// <summary>
    /// Removes every child of the catalog content, shelves included. Destroy takes effect at the
    /// end of the frame, while the list is cleared at once so that PopulateCatalogTab rebuilds.
    /// </summary>
    private void DestroyCatalog() {
        Transform content = GetTabByType(TabType.CATALOG).Content.GetComponent<ScrollRect>().content;
        foreach (Transform trans in content) {
            Destroy(trans.gameObject);
        }

        if (_catalogItems != null) {
            _catalogItems.Clear();
        }
    }


    public void OnClickProfile(bool selected) {
        OnClickTab(selected, TabType.PROFILE, InitProfile);
    }

	[SerializeField] private ToggleGroup _presetToggleGroup;

    /// <summary>
    /// Resets the part toggles, selects Hair and shows the player name. A caret blinks when the
    /// account has neither a user name nor a Facebook link.
    /// </summary>
    public void InitProfile() {

		// выключаем все могут быть включены со времени прошлого скрипта
        _presetToggleGroup.SetAllTogglesOff();

        CostumePart initCostume = CostumePart.Hair;
		Toggle toggle = Toggles.Find(x => x.Type == initCostume).Toggle;
		toggle.isOn = true;
        _presetToggleGroup.NotifyToggleOn(toggle);

        Avatar.PlayAnimController(AvatarAnimController.Animations.Random, true);

        ProfileName.text = ProfileManager.GetCurrentProfile().GetPlayerName();

        string userName = ProfileManager.GetCurrentProfile().UserName;
        
        if(string.IsNullOrEmpty(userName) && !ProfileManager.GetCurrentProfile().FacebookLinked) {
            if (_carretCoroutine != null) {
                StopCoroutine(_carretCoroutine);
            }
            _carretCoroutine = StartCoroutine(ShowCarret());
        } else {
            _carret.gameObject.SetActive(false);
        }

        // _currId becomes the position of the hair preset now worn within the owned presets, or -1
        // if it is not owned. From -1, OnNext starts at index 0 and OnPrevious at the last index.
        _currId = ProfileManager.GetCurrentProfile().CostumeProgress.IndexOf(Avatar.ImageContainers.Find(x => x.Type == initCostume).Preset);
    }

    [SerializeField] private TMPro.TextMeshProUGUI _carret;
    private Coroutine _carretCoroutine;
    /// <summary>
    /// Blinks the caret once a second to prompt for a name; runs until the object is disabled or
    /// InitProfile starts it again.
    /// </summary>
    private IEnumerator ShowCarret() {

        _carret.gameObject.SetActive(true);

        while(true) {
            // Alternates alpha between 0 and 1; any starting alpha other than exactly 1 goes to 1
            // first.
            _carret.alpha = (_carret.alpha == 1f) ? 0f : 1f;
            yield return new WaitForSeconds(1f);
        }
    }
    #endregion

    #region REGION_UI_METHODS

    public void OnClickCatalog(bool selected) {

        // Opening the catalog clears the new-costume marker both on screen and in PlayerPrefs, so
        // it stays hidden in later sessions too.
        if (PlayerPrefs.HasKey("NEW_COSTUMES")) {
            _catalogAttentionIcon.enabled = false;
            PlayerPrefs.DeleteKey("NEW_COSTUMES");
        }

        OnClickTab(selected, TabType.CATALOG, PopulateCatalogTab);
    }

    [SerializeField] private Image _catalogAttentionIcon;
    [SerializeField] private Image _deckAttentionIcon;

    // Populating deck tab
    public void OnClickCards(bool selected) {
        if (PlayerPrefs.HasKey("NEW_DECK_PROGRESS")) {
            _deckAttentionIcon.enabled = false;
            PlayerPrefs.DeleteKey("NEW_DECK_PROGRESS");
        }
        OnClickTab(selected, TabType.CARDS, PopulateDeckTab);
    }

    // Nothing to populate
    public void OnClickCollection(bool selected) {
        OnClickTab(selected, TabType.COLLETCTION, null);
    }

    [SerializeField] private List<CostumeToggle> Toggles;

    public Button NextSkinButton;

    public Button PreviousSkinButton;

    [System.Serializable]
    private struct CostumeToggle {
        public Toggle Toggle;
        public CostumePart Type;
    }

    private CostumePart _selectedCostumePart;

    /// <summary>
    /// Index into the profile's CostumeProgress for the part being edited; it is reset whenever a
    /// different part is selected.
    /// </summary>
    private int _currId;

    public void OnPrevious() {

        List<CostumePreset> progress = ProfileManager.GetCurrentProfile().CostumeProgress;
        
        
        // Steps backwards with wrap-around, at most as many times as there are owned presets, and
        // stops at the first preset TrySetSkin accepts for the selected part. With 4 presets and
        // _currId 0 it tries 3, 2, 1, 0; if none fits, the avatar is unchanged and _currId is back
        // where it began.
        for(int i = 0 ; i < progress.Count; i++) {
            _currId = (_currId - 1 < 0) ? progress.Count - 1 : _currId -= 1;
            CostumePreset nextPreset = progress[_currId];

            if (Avatar.TrySetSkin(nextPreset, _selectedCostumePart)) {
                AudioManager.PlaySound(Sounds.Click2);
                NextButton.interactable = IsAvatarChanged() || IsDeckChanged();
                break;
            }
        }
    }

    public void OnNext() {
        
        List<CostumePreset> progress = ProfileManager.GetCurrentProfile().CostumeProgress;
        
        
        // Moves forward the same way as OnPrevious, wrapping from the last index to 0. Only a
        // successful change plays a sound and re-evaluates the Next button.
        for(int i = 0 ; i < progress.Count; i++) {
            _currId = (_currId >= progress.Count - 1) ? 0 : _currId += 1;
            CostumePreset nextPreset = progress[_currId];

            if (Avatar.TrySetSkin(nextPreset, _selectedCostumePart)) {
                AudioManager.PlaySound(Sounds.Click2);
                NextButton.interactable = IsAvatarChanged() || IsDeckChanged();
                break;
            }
        }
    }

    public void OnHair(bool val) {
        CostumePart part = CostumePart.Hair;
        CheckToggle(part, val);
    }

    public void OnEyes(bool val) {
        CostumePart part = CostumePart.Eyes;
        CheckToggle(part, val);
    }

    public void OnMouth(bool val) {
        CostumePart part = CostumePart.Mouth;
        CheckToggle(part, val);
    }

    public void OnGlass(bool val) {
        CostumePart part = CostumePart.Glass;
        CheckToggle(part, val);
    }

    public void OnFace(bool val) {
        CostumePart part = CostumePart.Face;
        CheckToggle(part, val);
    }

    /// <summary>
    /// Handles both select and deselect events. A newly selected, different part becomes the edited
    /// part and _currId jumps to that part's current preset. The toggle image is fully opaque when
    /// on and at 0.4 alpha when off.
    /// </summary>
    private void CheckToggle(CostumePart part, bool selected) {

        Toggle partToggle = Toggles.Find(x => x.Type == part).Toggle;
        Image toggleBtnImg = partToggle.GetComponent<Image>();

        if(selected && _selectedCostumePart != part) {
            _selectedCostumePart = part;
            _currId = ProfileManager.GetCurrentProfile().CostumeProgress.IndexOf(Avatar.ImageContainers.Find(x => x.Type == part).Preset);
            AudioManager.PlaySound(Sounds.Click2);
        }

        Color col = toggleBtnImg.color;
        col.a = (selected) ? 1f : 0.4f;
        toggleBtnImg.color = col;
    }

    public void OnBackButtonClick() {

        // Only an unsaved avatar change asks for confirmation; a changed deck on its own returns
        // at once without being stored.
        if(IsAvatarChanged()) {
            Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.REJECT_AVATAR, UIStrings.CONFIRM_REJECT, BackToMainMenu);
        } else {
            BackToMainMenu();
        }
    }

    public void BackToMainMenu() {

        _menu.ShowScr(ScrType.Main);
    }

    public bool IsAvatarChanged() {

        // Compares each part shown on the avatar controller with the profile's stored preset for
        // that part; a single difference is enough.
        foreach(AvatarController.ImageContainer container in Avatar.ImageContainers) {
            if (ProfileManager.GetCurrentProfile().Avatar.GetPresetFor(container.Type) != container.Preset) {
                return true;
            }
        }
        return false;
    }

    public bool IsDeckChanged() {
        return _selectedDeck != ProfileManager.GetCurrentProfile().CurrentDeck;
	}

    public void OnNextButtonClick() {
        // Disabled at once so that repeated clicks cannot send a second request; OnError turns it
        // back on.
        NextButton.interactable = false;

        if(IsAvatarChanged()) {
            // The five container presets are passed by position, so the order of ImageContainers
            // must match AppendAvatar's parameter order.
            ProfileManager.AppendAvatar(
                Avatar.ImageContainers[0].Preset,
                Avatar.ImageContainers[1].Preset,
                Avatar.ImageContainers[2].Preset,
                Avatar.ImageContainers[3].Preset,
                Avatar.ImageContainers[4].Preset
            );
        }

        if (IsDeckChanged()) {
            ProfileManager.GetCurrentProfile().SetCurrentDeck(_selectedDeck);
        }

        // Отправить данные на сервер
        Debug.Log("Sync with playfab");
        Loader.ShowLoadingIndicator();
        Singleton<PlayFabManager>.Instance.CostumizePlayer(OnCostumizePlayerSuccess, OnError);
    }

    /// <summary>
    /// The local save happens only after the server call succeeds. Going to the main screen hides
    /// the loading indicator raised before the request, through ScrMain.Show.
    /// </summary>
    private void OnCostumizePlayerSuccess(ExecuteCloudScriptResult result) {
        ProfileManager.SaveCurrentProfile();
        Singleton<TopPanel>.Instance.RefreshAvatar();
        BackToMainMenu();
    }

    private void OnError(PlayFabError error) {
        //Ошибку показываем
        Singleton<PopUpManager>.Instance.ShowPlayFabError(error);

        NextButton.interactable = true;
    }
    #endregion

    public override void Show() {
        base.Show();
        AudioManager.PlayMusic(Music.Theme, true);
        // The screen always opens on the profile tab, with the tab toggle group reset so that only
        // that toggle is on.
        ActivateTab(TabType.PROFILE);
        _toggleGroup.SetAllTogglesOff();
        Toggle toggle = GetTabByType(TabType.PROFILE).Toggle;
        toggle.isOn = true;
        _toggleGroup.NotifyToggleOn(toggle);

        // Without a current profile, the avatar, the profile fields and the selected deck keep
        // their previous state.
        if (ProfileManager.GetCurrentProfile() != null) {

            Avatar.LoadFromProfile();
            InitProfile();
            // The selected deck starts equal to the profile's, so IsDeckChanged stays false until
            // OnDeckChange picks another.
            _selectedDeck = ProfileManager.GetCurrentProfile().CurrentDeck;

        }

        // The attention icons mirror PlayerPrefs markers, which the catalog and cards tab handlers
        // delete when those tabs are opened.
        _catalogAttentionIcon.enabled = PlayerPrefs.HasKey("NEW_COSTUMES");
        _deckAttentionIcon.enabled = PlayerPrefs.HasKey("NEW_DECK_PROGRESS");

        Loader.HideLoadingIndicator();
    }

    public override void Hide() {
        base.Hide();

        AudioManager.StopMusic();
        // Only the catalog is destroyed. Deck panels persist, so PopulateDeckTab returns early
        // after its first run.
        DestroyCatalog();
    }

    public void OnAddUserClick() {
        _menu.ShowScr(ScrType.Login);
    }

    /// <summary>
    /// Creates one panel per custom deck from PrefabManager, each initialised with its deck and
    /// this screen.
    /// </summary>
    private void PopulateDeckTab() {

        if (_deckPanels != null && _deckPanels.Count > 0) {
            return;
        }

        _deckPanels = new List<DeckPanel>();

        Transform content = GetTabByType(TabType.CARDS).Content.GetComponent<ScrollRect>().content;

        List<CustomDeck> customDecks = PrefabManager.Instance.CustomDecks;

        for (int i = 0; i < customDecks.Count ; i++) {
            GameObject panelObject = Instantiate(DeckPanelPrefab, content);
            DeckPanel deckPanel = panelObject.GetComponent<DeckPanel>();

            deckPanel.Init (customDecks[i], this);
            _deckPanels.Add(deckPanel);
        }        
    }

	public override bool ShowTopPanel() {
		return false;
	}


	public TextMeshProUGUI ProfileName;

    DeckPreset _selectedDeck;

    /// <summary>
    /// Relies on PopulateDeckTab having already filled _deckPanels.
    /// </summary>
    public void ClearColorFromDeckPanels() {
        for (int i = 0; i < _deckPanels.Count; i++ ) {

            _deckPanels[i].ClearColor();
        }
    }

    /// <summary>
    /// Records the chosen deck without saving it; it is stored only in OnNextButtonClick.
    /// </summary>
    public void OnDeckChange(DeckPreset deckType) {
        _selectedDeck = deckType;

        NextButton.interactable = IsAvatarChanged() || IsDeckChanged();
    }
}
