using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using GameSparks.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// Facebook login in the booted game (host/Scene.cs), as the settings and social panels start it.
/// </summary>
public class FacebookLoginTests : System.IDisposable
{
	/// <summary>The Facebook stand-in keeps its session; later tests start signed out.</summary>
	public void Dispose()
	{
		FB.LogOut();
	}

	[Fact]
	public void FacebookLoginLinksThePlayerAndFetchesTheProfilePicture()
	{
		GSPlayer lPlayer = null;
		MainSceneBoot.ToMainMenu(null, lReturning => lPlayer = lReturning);
		string lPictureUrl = null;
		System.Action<string, string> lOnName = (lName, lUrl) => lPictureUrl = lUrl;
		ProfilePicHandler.OnPlayerNameUpdated += lOnName;

		FacebookController.TryFacebookLogin();
		bool lFetched = Engine.RunUntil(() => lPictureUrl != null && lPictureUrl.Contains(LocalGraph.PlayerId), 3000);
		ProfilePicHandler.OnPlayerNameUpdated -= lOnName;

		Assert.True(lFetched);
		Assert.Equal(1, ObscuredPrefs.GetInt("gamesparks.auth.facebookenabled"));
		Assert.Contains(lPlayer.Logins, lLogin => lLogin.StartsWith("FB:"));
		Assert.True(Engine.RunUntil(() => ProfilePicHandler.Instance.ProfilePicture.name == "Local", 3000));
	}
}
