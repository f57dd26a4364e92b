/// <summary>
/// GameObject tag names.
/// </summary>
public static class Tags
{
	public const string PUCKS = "Pucks";
}
