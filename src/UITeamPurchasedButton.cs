/*
 * Button for an owned club in the team grid. Setup fills the name and badge through
 * TeamButtonController and starts the button deselected. For bought clubs, it also sets a season
 * label and checks whether the club's asset bundle is loaded. Clicks on a club needing download go
 * to the download popup instead of raising OnPressed directly.
 */
using UnityEngine;
using System;
using BrivaRo.FFBundleManager;
using static GameAssetBundleSystem;

[RequireComponent(typeof(UIButton))]
public class UITeamPurchasedButton : UIPurchasedButton
{
	#region VARIABLES
		
    // unity side
	[SerializeField] private GameObject m_Download;
	[SerializeField] private UILabel m_Season;

	// hilight page
	private bool m_NeedDownload;

	[SerializeField] private TeamButtonController m_ButtonController = new TeamButtonController();

	#endregion
	//===================================================================
	#region FUNCTIONS

	public void Setup(ClubData lClubData, bool lAlreadyBought)
    {
        m_ClubData = lClubData;
		m_ButtonController.Setup(lClubData);

		SetSelected(false);

		if (lAlreadyBought)
		{
			// Any bundle name containing "2019" shows 2019; every other bundle name shows 2018.
			if (m_ClubData.AssetBundleName.Contains("2019"))
			{
				m_Season.text = "2019";
			}
			else
			{
				m_Season.text = "2018";
			}

			// TeamPurchaseContentController also calls this on press, so the download flag
			// reflects the bundle state at that moment.
			CheckDownload();
		}
	}

    public void SetButton(string lName)
    {
        m_ButtonController.SetBadge(lName);
    }

	public void CheckDownload()
	{
		AssetBundleManager.LoadedState loadedState = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetLoadedState(m_ClubData.AssetBundleName);

		// Only the Unloaded state counts as needing a download; every other state hides the
		// download icon.
		if (loadedState == AssetBundleManager.LoadedState.Unloaded)
		{
			m_NeedDownload = true;
			m_Download.SetActive(true);
		}
		else
		{
			m_NeedDownload = false;
			m_Download.SetActive(false);
		}
	}

    public override void Event_OnClickButton()
    {
		if(m_NeedDownload)
		{
			// Passes the base click handler to the download popup along with the club ID, rather
			// than raising OnPressed here.
			SingletonMonoBehaviour<UI>.Instance.GetScreen<PremiumTeamPurchasePopup>().ShowDownloadMenu(m_ClubData.ID, base.Event_OnClickButton);
		}
		else
		{
			base.Event_OnClickButton();
		}
    }

    #endregion
}
