/*
 * Holds one rule set: its type, the starting hand size and the cards that carry special functions,
 * each added by AddFunctionCard wrapping a rank and suit in a Card.
 */
using System.Collections.Generic;

using UnityEngine;

public class GameRules
{
    public RulesType _rulesType {get; private set;}
    public int _howManyCardsAtStart { get; private set; }

    public List<FunctionCard> _functionsCards = new List<FunctionCard>();

    public GameRules(RulesType rulesType, int howManyCardsAtStart)
    {
        _rulesType = rulesType;
        _howManyCardsAtStart = howManyCardsAtStart;
    }

    public void AddFunctionCard(Rank rank , Suit suit, List<CardFunction> functions)
    {
        _functionsCards.Add(new FunctionCard(new Card(rank, suit), functions));
    }
}
