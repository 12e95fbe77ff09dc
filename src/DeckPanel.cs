/*
 * Builds a row of cards that previews one deck and lets the player select the deck once it is
 * unlocked. Init must run before any click, because it caches the CanvasGroup and the owning
 * ScrProfile. CreateDeckPanel reads the current profile's progress for this deck. OnDeckClick asks
 * ScrProfile to dim every panel and then lights this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckPanel : MonoBehaviour {
    private ScrProfile _scrProfile;
    private DeckPreset _deckType;
    private CanvasGroup _canvas;
    private bool _locked;

    [SerializeField]
    private Image _lockedImg;

    public DeckPanel() {
    }
    // Use this for initialization
    private void Awake() {
    }

    public void Init(CustomDeck deck, ScrProfile scrProfile) {
        _canvas = GetComponent<CanvasGroup>();
        CreateDeckPanel(deck);
        _deckType = deck.Preset;
        _scrProfile = scrProfile;
    }

    private void CreateDeckPanel(CustomDeck deck) {
        var profile = ProfileManager.GetCurrentProfile();
        var deckProgress = profile.DeckProgress.Find(x => x.Preset == deck.Preset);
        // The lock is cleared first, and any card left face down sets it again, so the panel is
        // unlocked only when every rank is reached.
        _locked = _lockedImg.enabled = false;
        for (int i = 0; i < (int)DeckProgressRanks.COUNT; i++) {
            CardObject card = PrefabManager.GetCardObject(transform);
            CardObject.CardSide side = CardObject.CardSide.Back;
            if (deckProgress != null) {

                Debug.Log(deckProgress.Preset + " Rank: " + (DeckProgressRanks)i + ", Progress: " + deckProgress.Progress.CurrProgress);
                // CurrProgress counts the ranks reached. With progress 2, cards 0 and 1 face
                // front, and card 2 leaves the panel locked.
                if (deckProgress.Progress.CurrProgress > i) {
                    side = CardObject.CardSide.Front;
                } else {
                    _locked = _lockedImg.enabled = true;
                }
            } else {
                _locked = _lockedImg.enabled = true;
            }
            card.Init(deck.RankImages[i].rank, (Suit)i, deck.Preset, side, 0.75f);
        }

        // Moves the lock image to the last child so it draws over the cards created above.
        _lockedImg.transform.SetSiblingIndex(transform.childCount - 1);

        if (profile.CurrentDeck == deck.Preset) {
            _canvas.alpha = 1f;
        } else {
            _canvas.alpha = 0.5f;
        }
    }

    public void OnDeckClick() {
        if (!IsUnlocked()) return;

        _scrProfile.ClearColorFromDeckPanels();
        _scrProfile.OnDeckChange(_deckType);
        _canvas.alpha = 1f;
    }

    public void ClearColor() {
        _canvas.alpha = 0.5f;
    }

    public bool IsUnlocked() {
        return !_locked;
    }
}
