/*
 * Base data for a tutorial step, including the round, state and index at which it starts.
 * Subclasses set the protected _type in their constructors.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialStep
{
    [Serializable]
    public class StepTime
    {
        public int Round;
        public GameState State;
        public int Index;
    }

    public TutorialType TutorialName;
    public float TipYPosition;
    public float MaskSize;
    public Transform Target;
    public StepTime InitTime = new StepTime();

    [SerializeField]
    protected StepType _type;
}
