/// <summary>
/// The two sort orders; ByRank comes first, so it is the default value.
/// </summary>
public enum SortingType
{
    ByRank,
    BySuit
}
