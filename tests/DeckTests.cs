/*
 * Checks that the match's own record of every card (the deck queue, the discard stack and each
 * player's hand) agrees with the table objects that show them (the Deck, the DiscardPile and each
 * player's Panel). Misplaced reads private fields through Field and labels every card with its
 * place on both sides. It returns one line for each rank and suit pair that is not found exactly
 * once, in the same place, on both sides. The test hooks a per-frame check onto EngineHost.OnFrame
 * while Play.PlayMatchToEnd plays a seeded skirmish. It takes a snapshot at the first human turn,
 * and again at the next human turn after each reshuffle.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class DeckTests
{
    /// <summary>
    /// Looks the field up on the target's runtime type. A name that does not exist ends in a null
    /// reference, and a wrong T ends in an invalid cast.
    /// </summary>
    private static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
    }

    // Where each card is, as the match holds it and as the table shows it; empty when every card is in one place on both.
    private static List<string> Misplaced()
    {
        var model = new List<(string, Card)>();
        model.AddRange(Field<Queue<Card>>(Gameplay.Instance, "_cardDeck").Select(c => ("deck", c)));
        model.AddRange(Field<Stack<Card>>(Gameplay.Instance, "_discardPile").Select(c => ("pile", c)));
        // The hand label carries the player's Id so that it can equal the label a Panel builds
        // from its PlayerId below; the comparison is plain string equality.
        model.AddRange(PlayerManager.GetAllPlayers().SelectMany(p => p.CardsInHand.Select(c => ("hand" + p.Object.Id, c))));

        var table = new List<(string, CardObject)>();
        table.AddRange(Field<List<CardObject>>(Object.FindObjectOfType<Deck>(), "_cards").Select(c => ("deck", c)));
        table.AddRange(Field<List<CardObject>>(Object.FindObjectOfType<DiscardPile>(), "_cards").Select(c => ("pile", c)));
        // Panels with a negative PlayerId add no cards to the table side.
        foreach (Panel panel in Object.FindObjectsOfType<Panel>().Where(p => p.PlayerId >= 0))
        {
            table.AddRange(Field<List<CardObject>>(panel, "_cards").Select(c => ("hand" + panel.PlayerId, c)));
        }

        var wrong = new List<string>();
        // Walks all 13 × 4 = 52 pairs by casting the loop counters to Rank and Suit, so a card
        // outside those ranges is never checked.
        for (int r = 0; r < 13; r++)
        {
            for (int s = 0; s < 4; s++)
            {
                var inModel = model.Where(x => x.Item2.Rank == (Rank)r && x.Item2.Suit == (Suit)s).Select(x => x.Item1).ToList();
                var onTable = table.Where(x => x.Item2.Rank == (Rank)r && x.Item2.Suit == (Suit)s).Select(x => x.Item1).ToList();
                // A pair is reported when it is missing, held twice, or labelled differently on
                // the two sides; a card in the deck queue but drawn in the pile gives "…: deck /
                // pile".
                if (inModel.Count != 1 || onTable.Count != 1 || inModel[0] != onTable[0])
                {
                    wrong.Add((Rank)r + "_" + (Suit)s + ": " + string.Join(",", inModel) + " / " + string.Join(",", onTable));
                }
            }
        }
        return wrong;
    }

    [Fact]
    public void EveryCardIsInOnePlaceThroughTheDealAndAReshuffle()
    {
        Play.StartAtMenu();
        Play.SeedMatch(12);
        Play.Do("click ScrMain.OnSkirmish");
        var checks = new List<string>();
        Queue<Card> dealt = null;
        int reshuffles = 0;
        // Starts true so that the first human turn after the deal is snapshotted.
        bool checkNext = true;
        System.Action check = () =>
        {
            if (Gameplay.Instance == null || PlayerManager.HowManyPlayers() == 0)
            {
                return;
            }
            Queue<Card> deck = Field<Queue<Card>>(Gameplay.Instance, "_cardDeck");
            // A different Queue object in the deck field counts as a reshuffle. It is counted only
            // after the first snapshot, so the deck set up at the deal is not mistaken for one.
            if (checks.Count > 0 && deck != dealt)
            {
                reshuffles++;
                checkNext = true;
            }
            dealt = deck;
            bool humanWaits = Field<GameState>(Gameplay.Instance, "_currGameState") == GameState.PUT
                && PlayerManager.GetCurrentPlayerId() == PlayerManager.GetLocalPlayer().Id;
            // Snapshots only at the human's PUT turn with a card on the pile. At that point the
            // deal and any reshuffle have settled, and checkNext limits it to one snapshot per
            // reshuffle.
            if (checkNext && humanWaits && Field<Stack<Card>>(Gameplay.Instance, "_discardPile").Count > 0)
            {
                checkNext = false;
                checks.Add(reshuffles + ": " + string.Join("; ", Misplaced()));
            }
        };
        EngineHost.OnFrame += check;
        try
        {
            Play.PlayMatchToEnd();
        }
        finally
        {
            // Unhooked in finally, so that a failed match does not leave this closure running in
            // later tests.
            EngineHost.OnFrame -= check;
        }
        // "0: " and "1: " mean empty misplaced lists before and after the first reshuffle. Fewer
        // than two snapshots also fails, while later ones are ignored.
        Assert.Equal(new[] { "0: ", "1: " }, checks.Take(2));
    }
}
