namespace EvneDor.Fenmevo.StaticData
{
	/// <summary>
	/// The store's static data: its document maps names to StoreFronts.
	/// </summary>
	public class StoreDataCache : EvneDor.StaticDataAPI.StaticDataCache.StaticDataCache
	{
		public override string SectorName
		{
			get { return "Store"; }
		}
	}
}
