/*
 * Serializable helper embedded in team buttons that fills a club name label and a badge sprite
 * from club data. Setup fetches the asset provider once and stores the club. Clubs with ID 1 or
 * lower are named after the player's profile name with " F.C." appended, and all other clubs use
 * their full name.
 */
using UnityEngine;
using System;
using static GameAssetBundleSystem;

[Serializable]public class TeamButtonController
{
	#region VARIABLES
    // unity side
    [SerializeField] UILabel   m_ClubNameLabel;
    [SerializeField] UISprite  m_ClubBadgeTexture;

    // club data
    private ClubData m_ClubData;

	// Asset Bundle System
	private AssetProvider m_AssetProvider = null;

	// select
    private bool    m_IsSelected;

    public ClubData ClubData { get { return m_ClubData; } }

	#endregion
    //===================================================================
    // FUNCTIONS

    #region FUNCTIONS

	public void Setup(ClubData lClubData)
    {
		if (m_AssetProvider == null)
		{
			m_AssetProvider = SingletonMonoBehaviour<GameAssetBundleSystem>.Instance.GetAssetProvider();
		}

        m_ClubData = lClubData;

		// Example: a profile name "Rovers" is shown as "Rovers F.C.". This path needs the MainMenu
		// screen and its match panel to be available.
		if (m_ClubData.ID > 1)
		{
			SetLabel(m_ClubData.FullName);
		}
		else
		{
			MainMenu menu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
			SetLabel(string.Format("{0} F.C.", menu.MatchPanel.ProfileName));
		}

		// The badge sprite name is derived from the club's logo name.
		SetBadge(UIBadgeDisplay.GetBadgeAssetName(m_ClubData.LogoName));
    }

    public void SetLabel(string lName)
    {
        if (m_ClubNameLabel != null)
        {
			m_ClubNameLabel.text = lName;
        }
    }

    public void SetBadge(string lName)
    {
		if (m_ClubBadgeTexture != null)
		{
            m_ClubBadgeTexture.spriteName = lName;
        }
	}

    #endregion
}
