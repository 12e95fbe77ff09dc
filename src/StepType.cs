/// <summary>
/// Tutorial step kinds. PRESS and PLAY steps set theirs in their constructors; BASIC is the
/// default.
/// </summary>
public enum StepType
{
    BASIC,
    PRESS,
    PLAY
}
