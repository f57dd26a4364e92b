/// <summary>
/// Base of the game's static data caches whose document is plain JSON data that the game reads
/// with its own typed classes (not FuzzNet objects).
/// </summary>
public abstract class JsonStaticDataCache : EvneDor.StaticDataAPI.StaticDataCache.StaticDataCache
{
}
