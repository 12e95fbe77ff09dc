/*
 * Checks GameRulesController's play rules and card-function sums directly, without a scene.
 * SetRules keeps the rule set, chosen by a SystemLanguage, in static state, so every test sets it
 * first. CanPlay passes false as CardCanBePlayed's second argument together with a fresh list of
 * pending functions. Only the same-rank test passes true.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RulesTests
{
    private static bool CanPlay(Card card, Card top, params CardFunction[] pending)
    {
        return GameRulesController.CardCanBePlayed(card, false, top, new List<CardFunction>(pending));
    }

    [Fact]
    public void MakaoDrawIsAnsweredOnlyByADrawOfTheSameRankOrSuit()
    {
        GameRulesController.SetRules(SystemLanguage.Polish);
        Card top = new Card(Rank.TWO, Suit.HEART);
        Draw pending = new Draw(2);

        // With Draw(2) pending on 2♥, the 3♥, 2♣ and K♥ are accepted. The 5♥ is refused though it
        // shares the suit, and 3♣ and K♦ are refused as well.
        Assert.True(CanPlay(new Card(Rank.THREE, Suit.HEART), top, pending));
        Assert.True(CanPlay(new Card(Rank.TWO, Suit.CLUB), top, pending));
        Assert.True(CanPlay(new Card(Rank.KING, Suit.HEART), top, pending));
        Assert.False(CanPlay(new Card(Rank.FIVE, Suit.HEART), top, pending));
        Assert.False(CanPlay(new Card(Rank.THREE, Suit.CLUB), top, pending));
        Assert.False(CanPlay(new Card(Rank.KING, Suit.DIAMOND), top, pending));
        // With nothing pending, Q♠ is accepted on 5♣ though rank and suit both differ.
        Assert.True(CanPlay(new Card(Rank.QUEEN, Suit.SPADE), new Card(Rank.FIVE, Suit.CLUB)));
    }

    [Fact]
    public void CrazyEightsDemandsHoldUntilAnsweredOrOverlaidByAnotherDemand()
    {
        GameRulesController.SetRules(SystemLanguage.English);
        Card jack = new Card(Rank.JACK, Suit.HEART);
        DemandRank rank = new DemandRank(Rank.SEVEN, 4);
        // Under a demand for sevens, a seven or another jack is accepted. The 9♥ is refused
        // although it matches the jack's suit.
        Assert.True(CanPlay(new Card(Rank.SEVEN, Suit.CLUB), jack, rank));
        Assert.True(CanPlay(new Card(Rank.JACK, Suit.CLUB), jack, rank));
        Assert.False(CanPlay(new Card(Rank.NINE, Suit.HEART), jack, rank));

        Card ace = new Card(Rank.ACE, Suit.HEART);
        DemandSuit suit = new DemandSuit(Suit.CLUB, 4);
        Assert.True(CanPlay(new Card(Rank.NINE, Suit.CLUB), ace, suit));
        Assert.True(CanPlay(new Card(Rank.ACE, Suit.SPADE), ace, suit));
        Assert.False(CanPlay(new Card(Rank.NINE, Suit.HEART), ace, suit));
        // The 8♥ is accepted while clubs are demanded, unlike the 9♥ of the same suit.
        Assert.True(CanPlay(new Card(Rank.EIGHT, Suit.HEART), ace, suit));
    }

    [Fact]
    public void PrsiWildQueenPlaysOnAnythingAndAnActiveWildCardTakesAnything()
    {
        GameRulesController.SetRules(SystemLanguage.Czech);
        Card top = new Card(Rank.NINE, Suit.CLUB);
        Assert.True(CanPlay(new Card(Rank.QUEEN, Suit.HEART), top));
        Assert.False(CanPlay(new Card(Rank.TEN, Suit.HEART), top));
        // With WildCard(0) pending on Q♣, the 10♥ is accepted, though on 9♣ it was refused.
        Assert.True(CanPlay(new Card(Rank.TEN, Suit.HEART), new Card(Rank.QUEEN, Suit.CLUB), new WildCard(0)));
        // With Draw(2) on 7♥, the 7♠ passes on rank, and the A♥ is refused despite sharing the
        // suit.
        Assert.True(CanPlay(new Card(Rank.SEVEN, Suit.SPADE), new Card(Rank.SEVEN, Suit.HEART), new Draw(2)));
        Assert.False(CanPlay(new Card(Rank.ACE, Suit.HEART), new Card(Rank.SEVEN, Suit.HEART), new Draw(2)));
        Assert.False(GameRulesController.CanRankBeDemanded(Rank.QUEEN));
        Assert.True(GameRulesController.CanRankBeDemanded(Rank.JACK));
    }

    [Fact]
    public void MauMauJackCannotBeLaidOnAJackWhileItsDemandHolds()
    {
        GameRulesController.SetRules(SystemLanguage.German);
        Card top = new Card(Rank.JACK, Suit.SPADE);
        CardFunction[] pending = { new WildCard(0), new DemandSuit(Suit.HEART, 4), new DontOverlain() };
        // J♣ is refused on J♠ while these functions are pending. J♥ passes on the demanded suit,
        // and 9♠ is refused though it matches the top card's suit.
        Assert.False(CanPlay(new Card(Rank.JACK, Suit.CLUB), top, pending));
        Assert.True(CanPlay(new Card(Rank.JACK, Suit.HEART), top, pending));
        Assert.True(CanPlay(new Card(Rank.NINE, Suit.HEART), top, pending));
        Assert.False(CanPlay(new Card(Rank.NINE, Suit.SPADE), top, pending));
    }

    [Fact]
    public void OnlyTheSameRankFollowsInOneTurn()
    {
        GameRulesController.SetRules(SystemLanguage.English);
        Card top = new Card(Rank.FIVE, Suit.HEART);
        // With the second argument true, only the rank counts: 5♣ passes, while 6♥ and 8♥, both of
        // the top card's suit, are refused.
        Assert.True(GameRulesController.CardCanBePlayed(new Card(Rank.FIVE, Suit.CLUB), true, top, new List<CardFunction>()));
        Assert.False(GameRulesController.CardCanBePlayed(new Card(Rank.SIX, Suit.HEART), true, top, new List<CardFunction>()));
        Assert.False(GameRulesController.CardCanBePlayed(new Card(Rank.EIGHT, Suit.HEART), true, top, new List<CardFunction>()));
    }

    [Fact]
    public void PenaltiesStackOnACopyAndDemandsAreReplaced()
    {
        GameRulesController.SetRules(SystemLanguage.Polish);
        // Clone leaves the 2♥'s own function untouched. Summing K♥'s first function into the copy
        // gives 7 cards, and a fresh 2♣ still gives 2.
        CardFunction draw = new Card(Rank.TWO, Suit.HEART).GetCardFunctions()[0].Clone();
        draw.SumFunctions(new Card(Rank.KING, Suit.HEART).GetCardFunctions()[0]);
        Assert.Equal(7, ((Draw)draw).HowManyCards);
        Assert.Equal(2, ((Draw)new Card(Rank.TWO, Suit.CLUB).GetCardFunctions()[0]).HowManyCards);

        SkipTurn skip = new SkipTurn(1);
        // Skips add: 1 + 1 = 2 turns.
        skip.SumFunctions(new SkipTurn(1));
        Assert.Equal(2, skip.HowManyTurns);

        DemandSuit suit = new DemandSuit(Suit.HEART, 4);
        // Demands replace rather than merge: after summing, suit and lifetime both come from the
        // newer demand, clubs and 3.
        suit.SumFunctions(new DemandSuit(Suit.CLUB, 3));
        Assert.Equal(Suit.CLUB, suit.Suit);
        Assert.Equal(3, suit.LifeTime);

        List<CardFunction> king = new Card(Rank.KING, Suit.SPADE).GetCardFunctions();
        // The K♠ functions come in this order: Reverse first, then Draw.
        Assert.Equal(new[] { FunctionType.Reverse, FunctionType.Draw }, king.ConvertAll(f => f.FunctionType));
    }
}
