/*
 * Holds the per-match state of one participant wrapped around its PlayerObject: hand, turn waits,
 * score and timers, with the starting extra lives kept for reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player
{

    public bool Active
    {
        get;
        set;
    }

    public int WaitTurns
    {
        get;
        set;
    }

    public int currRoundTime
    {
        get;
        set;
    }

    public int exceededTimer
    {
        get;
        set;
    }

    public int Score
    {
        get;
        set;
    }

    public int StartExtraLives
    {
        get;
        private set;
    }

    public PlayerObject Object
    {
        get;
        private set;
    }

    public List<Card> CardsInHand
    {
        get;
        private set;
    }

    public Player(PlayerObject obj)
    {
        CardsInHand = new List<Card>();
        Object = obj;
        Active = false;
        WaitTurns = 0;
        Score = 0;
        // Captured once here so ResetLives can restore ExtraLives after it changes during play.
        StartExtraLives = Object.ExtraLives;
    }

    public void AddCard(Card card)
    {
        CardsInHand.Add(card);
    }

    public void RemoveCard(Card card)
    {
        CardsInHand.Remove(card);
    }

    public void ResetCardsInHand()
    {
        // Replaces the list, so a reference fetched earlier from CardsInHand still holds the old
        // cards.
        CardsInHand = new List<Card>();
    }

    public void ResetLives()
    {
        Object.ExtraLives = StartExtraLives;
    }
}
