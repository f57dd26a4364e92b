/*
 * Static-data cache for the "TournamentConfig" sector whose runtime check accepts any content and
 * whose build-time check reuses it.
 */
using System.Collections.Generic;
using EvneDor.StaticDataAPI;
using EvneDor.StaticDataAPI.StaticDataCache;

public class TournamentConfigsDataCache : StaticDataCache
{
	public override string SectorName
	{
		get { return "TournamentConfig"; }
	}
	
	protected override bool RuntimeValidate(Dictionary<string, object> content)
	{
		return true;
	}
	
	protected override bool BuildtimeValidate(Dictionary<string, object> content)
	{
		return RuntimeValidate(content);
	}
	
}
