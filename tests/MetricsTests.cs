/*
 * Builds a metrics object whose only module is a NotingDebugModule, which AddMetrics sets to pass
 * only the given flag categories. The tests then log events and check which names reached the
 * module. The module records each name before handing the call on to its base, so the debug
 * module's own logging still runs.
 */
using System.Collections.Generic;
using BrivaRo.Metrics;
using UnityEngine;
using Xunit;

public class MetricsTests
{
	/// <summary>The debug module as a scene's metrics manager holds it, noting the events it is handed.</summary>
	public class NotingDebugModule : DebugAnalyticsModule
	{
		public readonly List<string> Events = new List<string>();

		public override void LogEvent(string lName, Dictionary<string, object> lParams)
		{
			Events.Add(lName);
			base.LogEvent(lName, lParams);
		}
	}

	public MetricsTests()
	{
		Engine.Reset();
	}

	private static NotingDebugModule AddMetrics(MetricsFlag lMask)
	{
		NotingDebugModule lModule = ScriptableObject.CreateInstance<NotingDebugModule>();
		// Only events whose category is in this mask reach LogEvent. The second test passes BOOT
		// and SOCIAL, so the advert event is dropped and only the social one is recorded.
		lModule.SetFlagFilter(lMask);
		FenmevoMetrics lMetrics = new GameObject("Metrics").AddComponent<FenmevoMetrics>();
		MainSceneBoot.Set(lMetrics, "m_Modules", new MetricsModule[] { lModule });
		// The new component gets one engine frame before any test logs through
		// FenmevoMetrics.Instance.
		Engine.Frame();
		return lModule;
	}

	[Fact]
	public void AdvertEventReachesTheDebugModule()
	{
		NotingDebugModule lModule = AddMetrics(MetricsFlag.CAT_ADVERT);

		FenmevoMetrics.Instance.LogAdvertBegin();

		Assert.Equal(new[] { "AdvertBegin" }, lModule.Events);
	}

	[Fact]
	public void EventOfAnotherCategoryIsNotHandedToTheModule()
	{
		NotingDebugModule lModule = AddMetrics(MetricsFlag.CAT_BOOT | MetricsFlag.CAT_SOCIAL);

		FenmevoMetrics.Instance.LogAdvertBegin();
		FenmevoMetrics.Instance.LogFacebookLoginSuccess();

		Assert.Equal(new[] { "FacebookLoginSuccess" }, lModule.Events);
	}
}
