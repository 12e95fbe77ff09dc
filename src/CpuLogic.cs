using System.Collections.Generic;
using System.Linq;

// Computer player choices. Easy plays the first legal card and demands from its first card; Hard
// saves function cards for answering penalties and demands what it holds most of.
public class CpuLogic
{
    private const int FinishingHandSize = 2;

    private bool Hard
    {
        get { return GameManager.CurrGame.Difficulty == Difficulty.Hard; }
    }

    public bool ShouldUseCard(Player cpu, Card card, List<CardFunction> currentFunctions, bool onlySameRank)
    {
        if (!Hard || onlySameRank)
        {
            return true;
        }

        List<CardFunction> cardFunctions = card.GetCardFunctions();

        // A pending penalty is answered with a card of the same kind whenever possible.
        if (currentFunctions.Any(x => x.FunctionType == FunctionType.Draw))
        {
            return cardFunctions.Any(x => x.FunctionType == FunctionType.Draw);
        }

        if (currentFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn))
        {
            return cardFunctions.Any(x => x.FunctionType == FunctionType.SkipTurn);
        }

        if (cardFunctions.Count == 0)
        {
            return true;
        }

        // Function cards are kept while plain cards are left, unless the hand is almost empty or
        // an opponent is about to finish.
        bool hasPlainCards = cpu.CardsInHand.Any(x => x.GetCardFunctions().Count == 0);
        bool closingOut = cpu.CardsInHand.Count <= FinishingHandSize;
        bool opponentClosing = PlayerManager.GetAllPlayers().Any(x => x != cpu && x.Active && x.CardsInHand.Count <= FinishingHandSize);

        return !hasPlainCards || closingOut || opponentClosing;
    }

    public Suit GetSuitDemand(byte playerId, List<CardFunction> currentFunctions)
    {
        if (!currentFunctions.Any(x => x.FunctionType == FunctionType.DemandSuit))
        {
            return Suit.ALL;
        }

        List<Card> hand = PlayerManager.GetPlayerById(playerId).CardsInHand;
        if (hand.Count == 0)
        {
            return Suit.ALL;
        }

        if (!Hard)
        {
            return hand[0].Suit;
        }

        // Wild cards play on anything, so they don't count towards the suit to ask for.
        List<Card> counted = hand.Where(x => !x.GetCardFunctions().Any(f => f.FunctionType == FunctionType.WildCard)).ToList();
        if (counted.Count == 0)
        {
            counted = hand;
        }

        return counted.GroupBy(x => x.Suit).OrderByDescending(x => x.Count()).First().Key;
    }

    public Rank GetRankDemand(byte playerId)
    {
        List<Card> demandable = PlayerManager.GetPlayerById(playerId).CardsInHand.Where(x => GameRulesController.CanRankBeDemanded(x.Rank)).ToList();
        if (demandable.Count == 0)
        {
            return Rank.NONE;
        }

        if (!Hard)
        {
            return demandable[0].Rank;
        }

        return demandable.GroupBy(x => x.Rank).OrderByDescending(x => x.Count()).First().Key;
    }
}
