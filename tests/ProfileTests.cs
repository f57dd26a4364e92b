using System.Linq;
using GameSparks.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// The profile popup: the manager name the player types is saved on the server once and shows on
/// the match panel, and a name the server turns down for profanity shows the warning and is sent
/// again on the next submit.
/// </summary>
public class ProfileTests
{
	readonly ProfileStatsPopup m_Profile;
	readonly UIInput m_Name;

	public ProfileTests()
	{
		MainSceneBoot.ToMainMenu();
		MainSceneBoot.GiveDeck();
		m_Profile = UI.Instance.GetScreen<ProfileStatsPopup>();
		m_Profile.ShowMenu();
		m_Name = m_Profile.GetComponentInChildren<UIInput>(true);
	}

	int Saves { get { return GSServer.Received.Count(r => r.GetString("eventKey") == "SaveManagerName"); } }

	bool NotAllowedShown { get { return ((GameObject)MainSceneBoot.Get(m_Profile, "m_NotAllowed")).activeSelf; } }

	void Submit(string lName)
	{
		m_Name.value = lName;
		m_Profile.Event_NameSubmitted();
		Engine.RunFrames(5);
	}

	[Fact]
	public void TheNewManagerNameIsSavedOnceShownAtOnceAndAnUnchangedOneIsNotSent()
	{
		Assert.Equal("Player", m_Name.value);

		Submit("Gaffer");
		Submit("Gaffer");

		Assert.Equal("Gaffer", GSServer.Player.DisplayName);
		Assert.Equal("Gaffer", Object.FindObjectOfType<SwipePanelMatch>().ProfileName);
		Assert.Equal(1, Saves);
		Assert.False(NotAllowedShown);
	}

	[Fact]
	public void AMatchPanelThatIsDestroyedIsNoLongerUpdated()
	{
		SwipePanelMatch lPanel = Object.FindObjectOfType<SwipePanelMatch>();
		UILabel lName = (UILabel)MainSceneBoot.Get(lPanel, "m_ProfileName");
		UITexture lPicture = (UITexture)MainSceneBoot.Get(lPanel, "m_ProfilePicture");
		Object.Destroy(lPanel.gameObject);
		Engine.RunFrames(1);
		lName.text = "Gone";
		lPicture.mainTexture = null;
		// The platform user's picture, which the handler shows while Facebook is signed out.
		UnityEngine.SocialPlatforms.LocalUser lUser = (UnityEngine.SocialPlatforms.LocalUser)Social.localUser;
		lUser.image = new Texture2D(1, 1) { name = "Platform" };
		try
		{
			ProfilePicHandler.Instance.RefreshPlayerName();
		}
		finally
		{
			lUser.image = null;
		}

		Assert.Equal("Gone", lName.text);
		Assert.Null(lPicture.mainTexture);
	}

	[Fact]
	public void ARefusedNameShowsTheWarningAndIsSentAgain()
	{
		Submit("Damn it");
		Assert.True(NotAllowedShown);
		Submit("Damn it");
		Assert.Equal(2, Saves);

		Submit("");
		Assert.Equal(2, Saves);
		Assert.Equal("Player", GSServer.Player.DisplayName);
	}
}
