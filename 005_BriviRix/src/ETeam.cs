/// <summary>
/// The two sides of a match.
/// </summary>
public enum ETeam
{
	BLUE,
	RED
}
