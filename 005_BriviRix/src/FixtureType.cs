/// <summary>
/// Match formats; the value is the club id that plays it.
/// </summary>
public enum FixtureType
{
	SevenASide = 1
}
