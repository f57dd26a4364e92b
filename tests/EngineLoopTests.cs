using UnityEngine;
using Xunit;

public class EngineLoopTests
{
	[Fact]
	public void MoonBugToggleEntryRunsItsHandler()
	{
		bool lValue = false;
		MoonBug.AddToggle(-1, "Test toggle", false, v => lValue = v);
		Assert.True(MoonBug.Run("Test toggle"));
		Assert.True(lValue);
	}
}
