/// <summary>
/// Two stat kinds, EXP and TOP_50; EXP is the default value.
/// </summary>
public enum StatType
{
    EXP,
    TOP_50
}
