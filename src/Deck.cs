using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The face-down stack: a pool of every card not in a hand or on the pile. Its button draws a card.
public class Deck : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private Image _highlight;

    private List<CardObject> _cards = new List<CardObject>();

    private void Awake()
    {
        _button.onClick.AddListener(() => UIManager.Instance.OnGetCardClick());
        _highlight.enabled = false;
    }

    public void CreateDeckUI()
    {
        DeckPreset preset = ProfileManager.GetCurrentProfile().CurrentDeck;
        for (int i = 0; i < 13; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                CardObject card = PrefabManager.GetCardObject(transform);
                card.Init((Rank)i, (Suit)j, preset, CardObject.CardSide.Back, 1f);
                card.ParentTransform(transform);
                card.DisableRaycast();
                card.Hide();
                _cards.Add(card);
            }
        }
    }

    public void EnableDeck(bool enabled)
    {
        _button.interactable = enabled;
    }

    public void HighlightDeck(bool enabled)
    {
        _highlight.enabled = enabled;
    }

    // The tutorial switches the button itself off; EnableDeck only changes whether it may be pressed.
    public void EnableButton()
    {
        _button.enabled = true;
    }

    public void DisableButton()
    {
        _button.enabled = false;
    }

    public CardObject GetCard(Rank rank, Suit suit)
    {
        CardObject card = _cards.Find(x => x.Rank == rank && x.Suit == suit);
        _cards.Remove(card);
        return card;
    }

    public IEnumerator AddCard(CardObject card, Transform from, float overTime)
    {
        // Pooled at once, so a draw right after the move still finds it.
        _cards.Add(card);
        card.DisableRaycast();
        card.SetCardSide(CardObject.CardSide.Back);
        card.transform.SetParent(transform, true);
        yield return card.CardMoveAnimation(from.position, transform.position, card.transform.localScale, Vector3.one, from.rotation, transform.rotation, overTime);

        if (_cards.Contains(card))
        {
            card.ParentTransform(transform);
            card.Hide();
        }
    }

    public void AddCards(List<CardObject> cards)
    {
        foreach (CardObject card in cards)
        {
            card.DisableRaycast();
            card.SetCardSide(CardObject.CardSide.Back);
        }
        _cards.AddRange(cards);
    }
}
