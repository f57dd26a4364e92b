namespace EvneDor.StaticDataAPI.Caches
{
    /// <summary>
    /// This is the GenericConfig Data cache.
    /// </summary>
    public sealed class GenericConfigDataCache : EvneDor.StaticDataAPI.StaticDataCache.StaticDataCache
    {
        /// <summary>
        /// Is used to return the name of this sector.
        /// </summary>
        public override string SectorName
        {
            get
            {
                // Sector name the static data cache loads this config under.
                return "GenericConfiguration";
            }
        }
    }
}
