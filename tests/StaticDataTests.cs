/*
 * Tests StoreDataCache against the test server. The server holds a versioned "Store" document. The
 * cache fetches that document and deserialises each entry by its $classname into store types. Its
 * callback reports an error, the document and whether it changed. Fetch clears m_Changed and waits
 * for the callback to set it, so the three fields always hold the latest result. The file also
 * covers a tag reward's encrypt round trip and a fetch timing out against a listener that never
 * replies.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using EvneDor;
using EvneDor.Fenmevo.StaticData;
using EvneDor.Fenmevo.StoreItems;
using EvneDor.Store.Core;
using Xunit;

public class StaticDataTests : FuzzNetTestBase
{
	/// <summary>
	/// One store front, "Main", holding one item named "Coins" that costs a HardCurrencyPackage of
	/// 20.
	/// </summary>
	const string STORE = "{\"Main\":{\"$classname\":\"EvneDor.Store.Core.StoreFront\",\"StoreFrontId\":1,\"Name\":\"Main\",\"Items\":[{\"$classname\":\"EvneDor.Store.Core.StoreItem\",\"ItemId\":3,\"Name\":\"Coins\",\"Costs\":[{\"$classname\":\"EvneDor.Fenmevo.StoreItems.HardCurrencyPackage\",\"Amount\":20}],\"CostsAlt\":[],\"Rewards\":[]}],\"MetaTag\":\"x\"}}";

	FuzzNetError m_Error;
	Dictionary<string, object> m_Data;
	/// <summary>
	/// Nullable, so that null means the callback has not yet run.
	/// </summary>
	bool? m_Changed;

	void Fetch(StoreDataCache lCache)
	{
		// Clearing it first keeps the wait from seeing the previous fetch's result.
		m_Changed = null;
		lCache.GetDocument((e, d, c) => { m_Error = e; m_Data = d; m_Changed = c; });
		Assert.True(Wait(() => m_Changed != null));
		Assert.Null(m_Error);
	}

	[Fact]
	public void StaticDataIsFetchedIntoCacheAndAgainOnlyWhenNewer()
	{
		m_Server.SetStaticData("Store", STORE, 10);
		StoreDataCache lCache = new StoreDataCache();
		// Before any fetch, the cache holds an empty document.
		Assert.Empty(lCache.GetDocumentSync());
		Fetch(lCache);
		Assert.True(m_Changed);
		StoreItem lItem = Assert.IsType<StoreFront>(m_Data["Main"]).Items[0];
		Assert.Equal("Coins", lItem.Name);
		Assert.Equal(20, Assert.IsType<HardCurrencyPackage>(lItem.Costs[0]).Amount);
		Assert.Equal("Coins", Assert.IsType<StoreFront>(lCache.GetDocumentSync()["Main"]).Items[0].Name);

		// The server version is still 10, so the callback reports no change but still hands back
		// the cached document.
		Fetch(lCache);
		Assert.False(m_Changed);
		Assert.Equal("Main", Assert.IsType<StoreFront>(m_Data["Main"]).Name);

		// Version 11 is newer, so the next fetch downloads it again; renaming the item makes the
		// new content visible.
		m_Server.SetStaticData("Store", STORE.Replace("\"Coins\"", "\"Gems\""), 11);
		Fetch(lCache);
		Assert.True(m_Changed);
		Assert.Equal("Gems", Assert.IsType<StoreFront>(lCache.GetDocumentSync()["Main"]).Items[0].Name);
	}

	[Fact]
	public void AnEncryptedTagRewardStillReadsItsTag()
	{
		ObjectTagRewardPackage lReward = new ObjectTagRewardPackage { Tag = "gold_kit" };
		lReward.Encrypt();
		Assert.Equal("gold_kit", lReward.decryptedTag);
	}

	/// <summary>A server that never answers: the fetch times out and the callback gets the error and the cached document.</summary>
	[Fact]
	public void AFetchThatTimesOutHandsBackTheCachedDocument()
	{
		m_Server.SetStaticData("Store", STORE, 10);
		StoreDataCache lCache = new StoreDataCache();
		Fetch(lCache);
		BasicFuzzNetter lFuzzNetter = SilentFuzzNetter(out TcpListener lSilent);
		try
		{
			m_Changed = null;
			// The silent netter is passed in place of the default one, so this fetch alone goes to
			// the unanswering listener.
			lCache.GetDocument((e, d, c) => { m_Error = e; m_Data = d; m_Changed = c; }, lFuzzNetter);
			Assert.True(Wait(() => m_Changed != null));
			Assert.Equal("Timed Out", Assert.IsType<FuzznetNetworkAccessError>(m_Error).message);
			// The document comes from the earlier successful fetch.
			Assert.Equal("Coins", Assert.IsType<StoreFront>(m_Data["Main"]).Items[0].Name);
		}
		finally
		{
			lSilent.Stop();
		}
	}
}
