/*
 * A serializable tutorial step whose constructor tags it as the basic step type.
 */
using System;
using UnityEngine;

[Serializable]
public class BasicTutorialStep : TutorialStep
{
    public BasicTutorialStep()
    {
        _type = StepType.BASIC;
    }
}
