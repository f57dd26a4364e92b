using ZenveVio.FullSerializer;

/// <summary>
/// Builds the FullSerializer serialiser that static data and bot match results are written and read with.
/// </summary>
public static class SerializerConstructor
{
    public static fsSerializer GetSerializer()
    {
        return new fsSerializer();
    }
}
