/// <summary>
/// The rule sets to choose from; Makao comes first, so it is the default value.
/// </summary>
public enum RulesType
{
    Makao,
    CrazyEights,
    Prsi,
    MauMau
}
