/*
 * A PRESS-kind tutorial step that adds no fields of its own.
 */
using System;

[Serializable]
public class PressTutorialStep : TutorialStep
{
    public PressTutorialStep()
    {
        _type = StepType.PRESS;
    }
}
