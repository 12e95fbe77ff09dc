/*
 * A PLAY-kind tutorial step that carries the card to be played.
 */
using System;

[Serializable]
public class PlayTutorialStep : TutorialStep
{
    public Card PlayCard;

    public PlayTutorialStep()
    {
        _type = StepType.PLAY;
    }
}
