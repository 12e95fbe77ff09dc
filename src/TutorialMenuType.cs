/// <summary>
/// It has no members, so only its default of zero or a cast value can exist.
/// </summary>
public enum TutorialMenuType
{
}
