/*
 * Static holder of the active game rules, chosen from the system language, which answers what each
 * card does and whether a card may be played. SetRules must run first: it builds a GameRules with
 * the function cards for the chosen rule type and works out which ranks may be demanded. Every
 * other static member reads that shared state. GetCardFunctions looks up a card's functions, and
 * CardCanBePlayed compares a card's functions with the currently active ones to decide whether a
 * move is legal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class GameRulesController
{
    public const int MIN_PLAYERS = 2;

    /// <summary>
    /// Shared by all static members and null until SetRules runs, so calling any reader first
    /// throws.
    /// </summary>
    private static GameRules _currGameRules;

    /// <summary>
    /// Ranks that no function card uses; filled by SetRules and read by CanRankBeDemanded.
    /// </summary>
    private static List<Rank> _ranksOnDemand;

    /// <summary>
    /// Languages missing from this table fall back to CrazyEights in SetRules.
    /// </summary>
    private static Dictionary<SystemLanguage, RulesType> rulesDict = new Dictionary<SystemLanguage, RulesType>
    {
        {SystemLanguage.Polish, RulesType.Makao},
        {SystemLanguage.Romanian, RulesType.Makao},
        {SystemLanguage.English, RulesType.CrazyEights},
        {SystemLanguage.Czech, RulesType.Prsi},
        {SystemLanguage.German, RulesType.MauMau},
    };

    private static Dictionary<Rank, string> _rankNames = new Dictionary<Rank, string>
    {
        {Rank.TWO, "2"},
        {Rank.THREE, "3"},
        {Rank.FOUR, "4"},
        {Rank.FIVE, "5"},
        {Rank.SIX, "6"},
        {Rank.SEVEN, "7"},
        {Rank.EIGHT, "8"},
        {Rank.NINE, "9"},
        {Rank.TEN, "10"},
        {Rank.JACK, "J"},
        {Rank.QUEEN, "Q"},
        {Rank.KING, "K"},
        {Rank.ACE, "A"},
    };

    public static int GetStartCardCount()
    {
        return _currGameRules._howManyCardsAtStart;
    }

    public static List<Card> GetCardsForFunction(FunctionType function)
    {
        List<FunctionCard> functionCards = _currGameRules._functionsCards.Where(x => x._functions.Any(i => i.FunctionType == function)).ToList();

        List<Card> cardsForFunction = functionCards.Select(x => x._card).ToList();

        Debug.Log("@GetCardsForFunction"+ function + " cards: " + cardsForFunction.Count);

        return cardsForFunction;
    }

    public static void SetRules(SystemLanguage language)
    {
        _currGameRules = null;

        RulesType rulesType = RulesType.CrazyEights;

        // An unlisted language keeps the CrazyEights default; French, for example, gives
        // CrazyEights.
        if (rulesDict.ContainsKey(language))
        {
            rulesType = rulesDict[language];
        }

        int cardsAtStart = rulesType == RulesType.CrazyEights ? 5 : 5;

        _currGameRules = new GameRules(rulesType, cardsAtStart);

        // Each case registers function cards in order, and GetCardFunctions takes the first match.
        // So for a KING only the HEART and SPADE entries apply, and kings of other suits get no
        // functions.
        switch (rulesType)
        {
            case RulesType.Makao:
            {
                _currGameRules.AddFunctionCard(Rank.TWO, Suit.ALL, new List<CardFunction> {new Draw(2)});
                _currGameRules.AddFunctionCard(Rank.THREE, Suit.ALL, new List<CardFunction> {new Draw(3)});
                _currGameRules.AddFunctionCard(Rank.FOUR, Suit.ALL, new List<CardFunction> {new SkipTurn(1)});
                _currGameRules.AddFunctionCard(Rank.JACK, Suit.ALL, new List<CardFunction> {new DemandRank()});
                _currGameRules.AddFunctionCard(Rank.QUEEN, Suit.ALL, new List<CardFunction> {new WildCard(-1)});
                _currGameRules.AddFunctionCard(Rank.KING, Suit.HEART, new List<CardFunction> {new Draw(5)});
                _currGameRules.AddFunctionCard(Rank.KING, Suit.SPADE,
                    new List<CardFunction> {new Reverse(0), new Draw(5)});
                _currGameRules.AddFunctionCard(Rank.ACE, Suit.ALL, new List<CardFunction> {new DemandSuit()});
            }
                break;
            case RulesType.CrazyEights:
            {
                _currGameRules.AddFunctionCard(Rank.TWO, Suit.ALL, new List<CardFunction> {new Draw(2)});
                _currGameRules.AddFunctionCard(Rank.THREE, Suit.ALL, new List<CardFunction> {new Draw(3)});
                _currGameRules.AddFunctionCard(Rank.FOUR, Suit.ALL, new List<CardFunction> {new SkipTurn(1)});
                _currGameRules.AddFunctionCard(Rank.JACK, Suit.ALL, new List<CardFunction> {new DemandRank()});
                _currGameRules.AddFunctionCard(Rank.EIGHT, Suit.ALL, new List<CardFunction> {new WildCard(0), new DemandSuit()});
                _currGameRules.AddFunctionCard(Rank.KING, Suit.HEART, new List<CardFunction> {new Draw(5)});
                _currGameRules.AddFunctionCard(Rank.KING, Suit.SPADE,
                    new List<CardFunction> {new Reverse(0), new Draw(5)});
                _currGameRules.AddFunctionCard(Rank.ACE, Suit.ALL, new List<CardFunction> {new DemandSuit()});
            }
                break;
            case RulesType.Prsi:
            {
                _currGameRules.AddFunctionCard(Rank.ACE, Suit.ALL, new List<CardFunction> {new SkipTurn(1)});
                _currGameRules.AddFunctionCard(Rank.QUEEN, Suit.ALL, new List<CardFunction> {new WildCard(0), new DemandSuit()});
                _currGameRules.AddFunctionCard(Rank.SEVEN, Suit.ALL, new List<CardFunction> {new Draw(2)});
            }
                break;
            case RulesType.MauMau:
            {
                _currGameRules.AddFunctionCard(Rank.ACE, Suit.ALL, new List<CardFunction> {new SkipTurn(1)});
                _currGameRules.AddFunctionCard(Rank.JACK, Suit.ALL, new List<CardFunction> {new WildCard(0), new DemandSuit(), new DontOverlain()});
                _currGameRules.AddFunctionCard(Rank.SEVEN, Suit.ALL, new List<CardFunction> {new Draw(2)});
            }
                break;
        }

        List<Rank> ranksMentioned = _currGameRules._functionsCards.Select(x => x._card.Rank).ToList();

        List<Rank> allRanks = Enum.GetValues(typeof(Rank)).Cast<Rank>().ToList();


        // Removing COUNT and NONE keeps them out of the demandable list.
        allRanks.Remove(Rank.COUNT);
        allRanks.Remove(Rank.NONE);

        // Except also drops duplicates. Of the thirteen ranks named in _rankNames, Makao mentions
        // TWO, THREE, FOUR, JACK, QUEEN, KING (twice) and ACE, leaving FIVE to TEN demandable.
        _ranksOnDemand = allRanks.Except(ranksMentioned).ToList();
    }

    public static GameRules GetCurrentGameRules()
    {
        return _currGameRules;
    }

    /// <summary>
    /// Returns the function list of the first rule whose rank matches and whose suit matches or is
    /// ALL, or a new empty list when none does. The returned list is the one stored in the rules,
    /// not a copy.
    /// </summary>
    public static List<CardFunction> GetCardFunctions(Rank rank, Suit suit)
    {
        List<CardFunction> functions = new List<CardFunction>();

        if (
            _currGameRules._functionsCards.Any(x =>
                x._card.Rank == rank && (x._card.Suit == suit || x._card.Suit == Suit.ALL)))
        {
            functions = _currGameRules._functionsCards
                .Find(x => x._card.Rank == rank && (x._card.Suit == suit || x._card.Suit == Suit.ALL))._functions;

            // Every list registered in SetRules has at least one entry, which this indexing relies
            // on; the block only logs Draw details.
            if (functions[0].FunctionType == FunctionType.Draw)
            {
                Debug.Log(functions[0].GetType() + ":" + functions[0].FunctionType);
                Debug.Log("Get card func draw how many cards: " + ((Draw)functions[0]).HowManyCards);
            }

            // Sets LifeTime of DemandRank and DemandSuit card functions
            if (_currGameRules._rulesType != RulesType.CrazyEights || rank != Rank.EIGHT)
            {
                // Skipped only for an EIGHT under CrazyEights, so that card's DemandSuit keeps
                // whatever LifeTime it already has.
                if (functions.Any(x => x.FunctionType == FunctionType.DemandRank || x.FunctionType == FunctionType.DemandSuit))
                {
                    List<CardFunction> demandFunctions = functions.Where(x => x.FunctionType == FunctionType.DemandSuit || x.FunctionType == FunctionType.DemandRank).ToList();
                    foreach(CardFunction f in demandFunctions)
                    {
                        // LifeTime is written on the function objects stored in the rules, so
                        // later lookups of the same card see it. With four active players, a Makao
                        // JACK's DemandRank gets LifeTime 4.
                        f.LifeTime = PlayerManager.HowManyActivePlayers();
                    }
                }
            }
            
        }

        return functions;
    }

    public static bool CanRankBeDemanded(Rank rank)
    {
        // Only meaningful after SetRules has filled _ranksOnDemand.
        return _ranksOnDemand.Contains(rank);
    }

    public List<Rank> GetDemandRankList()
    {
        return _ranksOnDemand;
    }

    public static string GetRankName(Rank rank)
    {
        // Any rank other than NONE must be a key of _rankNames, because the dictionary indexer
        // throws for a missing key such as COUNT.
        return rank == Rank.NONE ? "NONE" : _rankNames[rank];
    }

    /// <summary>
    /// Decides whether playerCard may go on cardToMatch, given the functions active on the table
    /// and whether only an equal rank is allowed.
    /// </summary>
    public static bool CardCanBePlayed(Card playerCard, bool onlySameRank, Card cardToMatch, List<CardFunction> currentFunctions)
    {
        // Function types carried by both the active set and the player's card. For example, an
        // active Draw from a TWO and a THREE holding Draw give {Draw}.
        List<FunctionType> sameFunctions = currentFunctions.Select(x => x.FunctionType).ToList().Intersect(playerCard.GetCardFunctions().Select(x => x.FunctionType).ToList()).ToList();

        // Restricted mode ignores functions and demands entirely: only an equal rank is accepted.
        if (onlySameRank)
        {
            return cardToMatch.Rank == playerCard.Rank;
        }

        if (currentFunctions.Count > 0)
        {
            // Active functions are checked in priority order: DemandRank, then DemandSuit, then
            // WildCard.
            if (currentFunctions.Any(x => x.FunctionType == FunctionType.DemandRank))
            {
                DemandRank demandRankFunction = (DemandRank) currentFunctions.Find(x =>
                    x.FunctionType == FunctionType.DemandRank);

                // && binds tighter than ||, so the card passes by matching the demanded rank, or
                // by carrying its own DemandRank while no DontOverlain is active.
                return playerCard.Rank == demandRankFunction.Rank ||
                        sameFunctions.Contains(FunctionType.DemandRank) && !currentFunctions.Any(x => x.FunctionType == FunctionType.DontOverlain) ;
            }
            else if (currentFunctions.Any(x => x.FunctionType == FunctionType.DemandSuit))
            {
                DemandSuit demandSuitFunction = (DemandSuit) currentFunctions.Find(x =>
                    x.FunctionType == FunctionType.DemandSuit);

                // Same shape as the rank demand: either the demanded suit, or the card's own
                // DemandSuit when no DontOverlain is active.
                return playerCard.Suit == demandSuitFunction.Suit ||
                       sameFunctions.Contains(FunctionType.DemandSuit) && !currentFunctions.Any(x => x.FunctionType == FunctionType.DontOverlain);
            }
            else if (currentFunctions.Any(x => x.FunctionType == FunctionType.WildCard))
            {
                // After a wild card anything may follow, except another wild card while
                // DontOverlain is active; that case falls through to the matching test below.
                if(!(sameFunctions.Contains(FunctionType.WildCard) && currentFunctions.Any(x => x.FunctionType == FunctionType.DontOverlain)))
                    return true;
            }

            // With other active functions, such as Draw, a matching card must also share a
            // function. After an active Draw(2), a FIVE of the same suit is refused, while a THREE
            // of that suit with Draw(3) is accepted.
            if (cardToMatch.Rank == playerCard.Rank || cardToMatch.Suit == playerCard.Suit)
            {
                if (sameFunctions.Count > 0)
                    return true;
            }

            return false;
        }
        else
        {
            // With no active functions, a wild card is always playable and any other card needs
            // the same rank or suit.
            if (playerCard.GetCardFunctions().Any(x => x.FunctionType == FunctionType.WildCard))
            {
                return true;
            }
            else
            {
                if (cardToMatch.Rank == playerCard.Rank || cardToMatch.Suit == playerCard.Suit)
                {
                    return true;
                }
            }
        }

        return false;
    }
}

/*
 * MAKAO - polish, romanian
 * MAUMAU - german
 * PRSI - czech
 * CRAZY_EIGHTS - english and all other languages
 */
