/*
 * Shows one card for a deck reward. Show activates the object, triggers the Play animation, picks
 * the card from the current profile's progress on that deck and spawns it centred under _handler.
 * Hide deactivates the object and destroys the spawned card.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardUnlockedController : MonoBehaviour
{
    [SerializeField] private Transform _handler;
    [SerializeField] private Animator _animController;

    private CardObject _cardObject;

    private void Awake()
    {

    }

    public void Show(DeckPreset deckPreset)
    {
        gameObject.SetActive(true);
        _animController.SetTrigger("Play");

        List<DeckProgressRanks> ranks = new List<DeckProgressRanks>(); ;
        for (int i = 0; i < 4; i++)
        {
            ranks.Add((DeckProgressRanks)i);
        }

        var deck = ProfileManager.GetCurrentProfile().DeckProgress.Find(x => x.Preset == deckPreset);

        // Progress 1 to 4 selects index 0 to 3, and progress 0 also selects 0; for progress 3 the
        // card gets the Rank named like DeckProgressRanks value 2 and Suit value 2.
        int idx = (deck.Progress.CurrProgress > 0) ? deck.Progress.CurrProgress - 1 : 0;

        _cardObject = PrefabManager.GetCardObject(_handler);
        _cardObject.Init(MyExtensions.ToEnum<Rank>(ranks[idx].ToString()), (Suit)idx, deck.Preset, CardObject.CardSide.Front, 1.2f);
        _cardObject.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        _cardObject.transform.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        _cardObject.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (_cardObject != null)
        {
            Destroy(_cardObject.gameObject);
        }

    }
}
