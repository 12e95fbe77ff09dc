/*
 * Checks the CPU player's card and demand choices under the English rules without playing a match:
 * each test seats a CPU and one other player with fixed hands, then asks CpuLogic directly or
 * through Pick. xUnit builds a new instance for each test, so the constructor sets the rules
 * before each test and Dispose clears the game and engine state after it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CpuLogicTests : System.IDisposable
{
    public CpuLogicTests()
    {
        GameRulesController.SetRules(SystemLanguage.English);
    }

    public void Dispose()
    {
        GameManager.ClearCurrGame();
        EngineHost.Reset();
    }

    // A table under the English rules (Crazy Eights): the CPU in seat 1 and another player in seat 2, with these hands.
    private static Player Seat(Difficulty difficulty, Card[] cpuHand, Card[] otherHand)
    {
        // A new data path and an engine reset make each call start empty, so one test can seat
        // several tables.
        EngineHost.DataPath = Play.NewDataPath();
        EngineHost.Reset();
        GameManager.CreateNewGame(new QuickGame(new List<Opponent> { null, null, null }, difficulty));
        new GameObject("PlayerManager").AddComponent<PlayerManager>();
        foreach ((byte id, Card[] hand) in new[] { ((byte)1, cpuHand), ((byte)2, otherHand) })
        {
            PlayerObject obj = new GameObject("P" + id).AddComponent<PlayerObject>();
            obj.Id = id;
            PlayerManager.RegisterPlayer(obj);
            Player player = PlayerManager.GetPlayerById(id);
            // AddRange copies the card references into CardsInHand, so one hand array can be
            // seated more than once.
            player.Active = true;
            player.CardsInHand.AddRange(hand);
        }
        return PlayerManager.GetPlayerById(1);
    }

    private static Card C(Rank rank, Suit suit)
    {
        return new Card(rank, suit);
    }

    private static List<CardFunction> Pending(params CardFunction[] functions)
    {
        return functions.ToList();
    }

    // As Gameplay asks: the legal cards in hand order, the first one the CPU wants is played; none means a draw.
    private static Card Pick(Player cpu, Card top, List<CardFunction> functions)
    {
        var logic = new CpuLogic();
        // Because of the &&, ShouldUseCard is only asked about cards that CardCanBePlayed accepts.
        return cpu.CardsInHand.FirstOrDefault(c => GameRulesController.CardCanBePlayed(c, false, top, functions)
            && logic.ShouldUseCard(cpu, c, functions, false));
    }

    [Theory]
    [InlineData(Difficulty.Easy)]
    [InlineData(Difficulty.Hard)]
    public void APendingDrawIsAnsweredWithADrawCardAndLeftAsItWas(Difficulty difficulty)
    {
        Player cpu = Seat(difficulty, new[] { C(Rank.FIVE, Suit.HEART), C(Rank.NINE, Suit.SPADE), C(Rank.TWO, Suit.SPADE) },
            new[] { C(Rank.SIX, Suit.CLUB), C(Rank.SEVEN, Suit.CLUB), C(Rank.TEN, Suit.CLUB) });
        // The same list is checked after picking, to show that the pending Draw(2) was not
        // changed.
        List<CardFunction> draw = Pending(new Draw(2));

        Assert.Equal(C(Rank.TWO, Suit.SPADE), Pick(cpu, C(Rank.TWO, Suit.HEART), draw));
        Assert.Equal(2, ((Draw)Assert.Single(draw)).HowManyCards);
        // Under a pending SkipTurn nothing is picked, though the five of hearts matches the four's
        // suit.
        Assert.Null(Pick(cpu, C(Rank.FOUR, Suit.HEART), Pending(new SkipTurn(1))));
    }

    [Theory]
    [InlineData(Difficulty.Easy, Rank.EIGHT, Suit.DIAMOND)]
    [InlineData(Difficulty.Hard, Rank.FIVE, Suit.SPADE)]
    public void UnderASuitDemandHardKeepsItsWildCardForLater(Difficulty difficulty, Rank rank, Suit suit)
    {
        Player cpu = Seat(difficulty, new[] { C(Rank.EIGHT, Suit.DIAMOND), C(Rank.FIVE, Suit.SPADE), C(Rank.NINE, Suit.HEART) },
            new[] { C(Rank.SIX, Suit.CLUB), C(Rank.SEVEN, Suit.CLUB), C(Rank.TEN, Suit.CLUB) });

        // Easy takes the eight of diamonds, first in hand, so that card answers the spade demand;
        // Hard passes it over for the five of spades.
        Assert.Equal(C(rank, suit), Pick(cpu, C(Rank.ACE, Suit.HEART), Pending(new DemandSuit(Suit.SPADE, 2))));
    }

    [Fact]
    public void OnAFreeTurnHardSavesFunctionCardsUntilAnOpponentIsClosingOut()
    {
        Card[] hand = { C(Rank.TWO, Suit.CLUB), C(Rank.NINE, Suit.DIAMOND), C(Rank.EIGHT, Suit.HEART) };
        Card top = C(Rank.NINE, Suit.CLUB);

        Player easy = Seat(Difficulty.Easy, hand, new[] { C(Rank.SIX, Suit.SPADE), C(Rank.SEVEN, Suit.SPADE), C(Rank.TEN, Suit.SPADE) });
        Assert.Equal(C(Rank.TWO, Suit.CLUB), Pick(easy, top, Pending()));

        Player hard = Seat(Difficulty.Hard, hand, new[] { C(Rank.SIX, Suit.SPADE), C(Rank.SEVEN, Suit.SPADE), C(Rank.TEN, Suit.SPADE) });
        // Hard skips the two of clubs for the nine of diamonds while the other player holds three
        // cards.
        Assert.Equal(C(Rank.NINE, Suit.DIAMOND), Pick(hard, top, Pending()));

        Player pressed = Seat(Difficulty.Hard, hand, new[] { C(Rank.SIX, Suit.SPADE) });
        // With the other player down to one card, Hard plays the two of clubs.
        Assert.Equal(C(Rank.TWO, Suit.CLUB), Pick(pressed, top, Pending()));
    }

    [Theory]
    [InlineData(Difficulty.Easy, Suit.HEART, Rank.SIX)]
    [InlineData(Difficulty.Hard, Suit.SPADE, Rank.TEN)]
    public void DemandsAskForWhatTheCpuHolds(Difficulty difficulty, Suit suit, Rank rank)
    {
        // Hearts, clubs and spades are held twice each and diamonds once; eights and tens are held
        // twice each and every other rank once.
        Seat(difficulty, new[] { C(Rank.EIGHT, Suit.HEART), C(Rank.JACK, Suit.CLUB), C(Rank.SIX, Suit.HEART), C(Rank.TEN, Suit.SPADE),
            C(Rank.TEN, Suit.DIAMOND), C(Rank.EIGHT, Suit.CLUB), C(Rank.FIVE, Suit.SPADE) },
            new[] { C(Rank.SEVEN, Suit.CLUB) });
        var logic = new CpuLogic();

        Assert.Equal(suit, logic.GetSuitDemand(1, Pending(new WildCard(0), new DemandSuit())));
        // With a draw pending instead of a suit demand, GetSuitDemand gives Suit.ALL at either
        // difficulty.
        Assert.Equal(Suit.ALL, logic.GetSuitDemand(1, Pending(new Draw(2))));
        Assert.Equal(rank, logic.GetRankDemand(1));
        Assert.True(GameRulesController.CanRankBeDemanded(logic.GetRankDemand(1)));
    }

    [Fact]
    public void ACpuWithNoDemandableRankDemandsNone()
    {
        Seat(Difficulty.Hard, new[] { C(Rank.JACK, Suit.CLUB), C(Rank.TWO, Suit.HEART), C(Rank.KING, Suit.CLUB) }, new[] { C(Rank.SEVEN, Suit.CLUB) });

        // Holding only a jack, a two and a king, the Hard CPU demands Rank.NONE.
        Assert.Equal(Rank.NONE, new CpuLogic().GetRankDemand(1));
    }
}
