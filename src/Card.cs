/*
 * Represents a playing card whose identity is its rank and suit, and the constructor also asks
 * GameRulesController for the card's rule functions. Equality, the == and != operators and the
 * hash all compare rank and suit only, so two cards with different function lists still count as
 * equal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Card
{
    [SerializeField]
    private Rank _rank;

    [SerializeField]
    private Suit _suit;

    public Card(Rank rank, Suit suit)
    {
        Rank = rank;
        Suit = suit;

        _functions = GameRulesController.GetCardFunctions(Rank, Suit);
    }

    public Rank Rank
    {
        get
        {
            return _rank;
        }

        private set
        {
            _rank = value;
        }
    }

    public Suit Suit
    {
        get
        {
            return _suit;
        }

        private set
        {
            _suit = value;
        }
    }

    public List<CardFunction> _functions { get; private set; }
    
    public List<CardFunction> GetCardFunctions()
    {
        return _functions;
    }

    /// <summary>
    /// ReferenceEquals and the casts to object keep this operator from calling itself again, which
    /// would recurse.
    /// </summary>
    public static bool operator ==(Card card1, Card card2)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(card1, card2))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)card1 == null) || ((object)card2 == null))
        {
            return false;
        }

        // Return true if the fields match:
        return card1.Equals(card2);
    }

    public static bool operator !=(Card card1, Card card2)
    {
        return !(card1 == card2);
    }

    public override bool Equals(object obj)
    {
        // The is check returns false for null and for non-Card objects before the typed overload
        // runs.
        return obj is Card && Equals((Card)obj);
    }

    public bool Equals(Card card)
    {
        // If parameter is null, return false.
        if (System.Object.ReferenceEquals(card, null))
        {
            return false;
        }

        if (this.Rank == card.Rank && this.Suit == card.Suit)
        {
            return true;
        }

        return false;
    }

    public override int GetHashCode()
    {
        // This XORs the two enum values, so different cards can share a hash: values 3 and 1, or 2
        // and 0, both give 2. Equals still tells such cards apart.
        return (int)Rank ^ (int)Suit;
    }

    public override string ToString()
    {
        return string.Format("Suit: {0}, Rank: {1}, Functions count: {2}", Suit.ToString(), Rank.ToString(), GetCardFunctions().Count);
    }
}
