/// <summary>
/// When adding extra data object, please make sure
/// you have updated GetName() method with additional
/// string (asserted by SonarQube)
/// </summary>
public static class ItemDataConcreteTypes
{
    /// <summary>
    /// The order must match the indices callers pass to GetName. An index outside 0 to 2 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static readonly string[] NAMES = new string[]
{
    typeof(CardData).ToString(),
    typeof(ConsumableData).ToString(),
    typeof(ClubData).ToString()
};

    public static string GetName(int lIndex)
    {
        return NAMES[lIndex];
    }
}
