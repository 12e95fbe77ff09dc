/*
 * A serializable holder for a list of PLAY tutorial steps, which starts out empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialSet
{
    public List<PlayTutorialStep> PlayTutorialSteps = new List<PlayTutorialStep>();
}
