using GameSparks.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// The profile popup: the manager name the player types is saved on the server once, and a name
/// the server turns down for profanity shows the warning and is sent again on the next submit.
/// </summary>
public class ProfileTests
{
	readonly ProfileStatsPopup m_Profile;
	readonly UIInput m_Name;
	int m_Saves;

	public ProfileTests()
	{
		MainSceneBoot.ToMainMenu();
		GSServer.On("SaveManagerName", lRequest =>
		{
			m_Saves++;
			if (lRequest.GetString("ManagerName") == "Rude")
			{
				throw new GSServerException(new GSRequestData().AddString("ProfanityError", "Rude"));
			}
			GSServer.Player.DisplayName = lRequest.GetString("ManagerName");
			return null;
		});
		MainSceneBoot.GiveDeck();
		m_Profile = UI.Instance.GetScreen<ProfileStatsPopup>();
		// The popup's own intro tweens (the host's scene hands it the transition's controller).
		MainSceneBoot.Set(m_Profile, "m_TweenGroupController", m_Profile.gameObject.AddComponent<TweenGroupController>());
		m_Profile.ShowMenu();
		m_Name = m_Profile.GetComponentInChildren<UIInput>(true);
	}

	bool NotAllowedShown { get { return ((GameObject)MainSceneBoot.Get(m_Profile, "m_NotAllowed")).activeSelf; } }

	void Submit(string lName)
	{
		m_Name.value = lName;
		m_Profile.Event_NameSubmitted();
		Engine.RunFrames(5);
	}

	[Fact]
	public void TheNewManagerNameIsSavedOnceAndAnUnchangedOneIsNotSent()
	{
		Assert.Equal("Player", m_Name.value);

		Submit("Gaffer");
		Submit("Gaffer");

		Assert.Equal("Gaffer", GSServer.Player.DisplayName);
		Assert.Equal(1, m_Saves);
		Assert.False(NotAllowedShown);
	}

	[Fact]
	public void ARefusedNameShowsTheWarningAndIsSentAgain()
	{
		Submit("Rude");
		Assert.True(NotAllowedShown);
		Submit("Rude");
		Assert.Equal(2, m_Saves);

		Submit("");
		Assert.Equal(2, m_Saves);
		Assert.Equal("Player", GSServer.Player.DisplayName);
	}
}
