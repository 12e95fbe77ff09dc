/*
 * Holds the cards played to the table. MoveCard animates a card face up onto the top of the pile,
 * GetCard takes a card back out by rank and suit, and ReparentAllCardsToDeck hides every card,
 * returns them all to the deck's pool and empties the pile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The face-up pile; the last card in the list is the one on top.
public class DiscardPile : MonoBehaviour
{
    private List<CardObject> _cards = new List<CardObject>();

    public bool CheckIfContains(Rank rank, Suit suit)
    {
        return _cards.Exists(x => x.Rank == rank && x.Suit == suit);
    }

    public IEnumerator MoveCard(CardObject card, float overTime)
    {
        // Listed before the flight, so CheckIfContains already sees the card while it moves.
        _cards.Add(card);
        card.DisableRaycast();
        card.UnFade();
        card.SetCardSide(CardObject.CardSide.Front);
        card.Show();
        card.transform.SetParent(transform, true);
        // The last sibling is drawn over the earlier cards.
        card.transform.SetAsLastSibling();
        yield return card.CardMoveAnimation(card.transform.position, transform.position, card.transform.localScale, Vector3.one, card.transform.rotation, transform.rotation, overTime);

        // A card taken out while it was flying isn't snapped back into the pile.
        if (_cards.Contains(card))
        {
            card.ParentTransform(transform);
        }
    }

    public CardObject GetCard(Rank rank, Suit suit)
    {
        CardObject card = _cards.Find(x => x.Rank == rank && x.Suit == suit);
        _cards.Remove(card);
        return card;
    }

    public void ReparentAllCardsToDeck(Deck deck)
    {
        foreach (CardObject card in _cards)
        {
            card.ParentTransform(deck.transform);
            card.Hide();
        }
        deck.AddCards(_cards);
        _cards.Clear();
    }
}
