using System.Collections.Generic;
using UnityEngine;

// The tutorial steps the Game scene held for GameTutorialManager: one step per TUTORIAL_* text, timed
// on the fixed tutorial deck and the CPU queues (round, game state, player index).
public static class TutorialSteps
{
    public static void Fill(GameTutorialManager manager)
    {
        // The tip box and the guiding hand fade through their own canvas groups.
        GameObject tip = Wiring.Child(manager.gameObject, "TipRect");
        Wiring.Add<CanvasGroup>(tip);
        Wiring.Set(manager, "_tipRect", tip.transform);
        GameObject hand = Wiring.Child(manager.gameObject, "HelpfulHand");
        Wiring.Add<CanvasGroup>(hand);
        Wiring.Set(manager, "_helpfulHand", hand.transform);

        manager.BasicTutorialSteps = new List<BasicTutorialStep>
        {
            Step(new BasicTutorialStep(), TutorialType.INTRODUCTION, 0, GameState.START, 0),
            Step(new BasicTutorialStep(), TutorialType.SORT, 0, GameState.START, 0),
            Step(new BasicTutorialStep(), TutorialType.PANEL, 0, GameState.PUT, 0),
            // The second CPU answers the demanded six, the third puts the king of hearts.
            Step(new BasicTutorialStep(), TutorialType.CLEAR, 1, GameState.PLAY, 2),
            Step(new BasicTutorialStep(), TutorialType.DRAW, 1, GameState.PLAY, 3),
            Step(new BasicTutorialStep(), TutorialType.ICON, 2, GameState.START, 0),
            Step(new BasicTutorialStep(), TutorialType.ACCEPT, 2, GameState.LIFELINE, 0),
            Step(new BasicTutorialStep(), TutorialType.SCROLLING, 3, GameState.START, 0),
            // From round 4 the player plays alone; the CPU queues last to the end on the line that draws the
            // four of diamonds there, which ends with the last card in round 8.
            Step(new BasicTutorialStep(), TutorialType.REVERSE, 4, GameState.START, 0),
            Step(new BasicTutorialStep(), TutorialType.BLOCK, 4, GameState.START, 0),
            Step(new BasicTutorialStep(), TutorialType.FREE, 4, GameState.START, 0),
            Step(new BasicTutorialStep(), TutorialType.LIFELINE, 8, GameState.START, 0),
            Step(new BasicTutorialStep(), TutorialType.FINISH, 8, GameState.FINISH, 0),
        };
        manager.PressTutorialSteps = new List<PressTutorialStep>
        {
            Step(new PressTutorialStep(), TutorialType.DEMAND, 1, GameState.DEMAND, 0),
            Step(new PressTutorialStep(), TutorialType.TAKE, 2, GameState.DRAW, 0),
        };
        // The swapped eights and queens never reach the human's scripted plays, so both sets match.
        Wiring.Set(manager, "_tutorialSet", PlaySet());
        Wiring.Set(manager, "_crazyEightsSet", PlaySet());
    }

    private static TutorialSet PlaySet()
    {
        var set = new TutorialSet();
        set.PlayTutorialSteps.Add(Play(TutorialType.DISCARD, 0, GameState.PUT, Rank.TEN, Suit.CLUB));
        set.PlayTutorialSteps.Add(Play(TutorialType.TIP, 1, GameState.PUT, Rank.JACK, Suit.SPADE));
        set.PlayTutorialSteps.Add(Play(TutorialType.COMBINE, 3, GameState.CARRIAGE, Rank.SIX, Suit.SPADE));
        return set;
    }

    private static PlayTutorialStep Play(TutorialType type, int round, GameState state, Rank rank, Suit suit)
    {
        PlayTutorialStep step = Step(new PlayTutorialStep(), type, round, state, 0);
        step.PlayCard = new Card(rank, suit);
        return step;
    }

    private static T Step<T>(T step, TutorialType type, int round, GameState state, int index) where T : TutorialStep
    {
        step.TutorialName = type;
        step.InitTime = new TutorialStep.StepTime { Round = round, State = state, Index = index };
        return step;
    }
}
