/*
 * Pairs a card, whose suit may be ALL, with the list of functions that card triggers.
 */
using System.Collections.Generic;

public struct FunctionCard
{
    public Card _card { get; private set; }
    public List<CardFunction> _functions { get; private set; }

    public FunctionCard(Card card, List<CardFunction> functions) : this()
    {
        _card = card;
        _functions = functions;
    }
}
