using UnityEngine;
using Xunit;

public class AdvertTests
{
	public AdvertTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void FyberAdvertPlaysToItsEndAndTheNextIsReady()
	{
		FyberAdModule lModule = new GameObject("Adverts").AddComponent<FyberAdModule>();
		JsonUtility.FromJsonOverwrite("{\"m_AndroidGameID\":\"12345\",\"m_AndroidSecurityToken\":\"token\"}", lModule);
		lModule.Initialise();
		BaseAdModule.AdModuleResult? lResult = null;

		Assert.True(lModule.IsAdAvailable());
		lModule.ShowAdvert(lEnd => lResult = lEnd);

		Assert.Equal(BaseAdModule.AdModuleResult.Complete, lResult);
		Assert.True(lModule.IsAdAvailable());
	}
}
