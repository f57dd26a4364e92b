/*
 * Builds the player's profile popup: picture, editable name, trophy count, per-tier card counts
 * and Facebook login/logout buttons. ShowMenu fills the fields and tier rows, then subscribes to
 * the Facebook login events, which HideMenu removes again before destroying the tier rows. Edits
 * to the name are saved when the name is submitted or when LateUpdate sees the on-screen keyboard
 * close. m_OriginalProfileName holds the last saved name, so an unchanged name is never sent.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using Facebook.Unity;
using Facebook.Unity.Canvas;

public class ProfileStatsPopup : UIPopup
{
	[SerializeField] private TweenGroupController	m_TweenGroupController;

	[Header("- Facebook -")]
	[SerializeField] private GameObject								m_FacebookLoginButton;
	[SerializeField] private GameObject								m_FacebookLogoutButton;

	[Header("- Profile -")]
	[SerializeField] private UITexture				m_ProfilePicture;
	[SerializeField] private UIInput				m_ProfileName;
	[SerializeField] private UILabel				m_TrophyCount;
	[SerializeField] private GameObject				m_NotAllowed;

	[Header("- Stats -")]
	[SerializeField] private UIGrid					m_CardGrid;
	[SerializeField] private UIProfileStat			m_ProfileStatPrefab;

	/// <summary>
	/// Last name known to be stored, used to skip sending a name that has not changed.
	/// </summary>
	private string									m_OriginalProfileName;

	/// <summary>
	/// Tracks whether the touch keyboard was visible on the previous frame, so LateUpdate can
	/// detect when it closes.
	/// </summary>
	private bool									m_KeyboardOpen;

	protected override string m_ScreenName { get { return "ProfileStatsInner"; } }

	public override void ShowMenu ()
	{
		m_ProfilePicture.mainTexture = SingletonMonoBehaviour<ProfilePicHandler>.Instance.ProfilePicture;
		m_ProfileName.value = SingletonMonoBehaviour<ProfilePicHandler>.Instance.ProfileName;
		m_OriginalProfileName = SingletonMonoBehaviour<ProfilePicHandler>.Instance.ProfileName;

		// Clearing the flag makes a keyboard left open from elsewhere count as a fresh open.
		m_KeyboardOpen = false;

		m_NotAllowed.SetActive(false);

		UpdateFacebookButton();
		CardStats();
		base.ShowMenu ();
		m_TweenGroupController.PlayTweenGroupForward( "Intro", true, true );
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete += Event_FacebookLoginComplete;
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginCancelled += Event_FacebookLoginCancelled;
	}

	/// <summary>
	/// Counts the non-premium cards in the active club's deck by tier and adds one stat row per
	/// tier to the grid, then shows the trophy total.
	/// </summary>
	private void CardStats()
	{
		Deck matchDeck = SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.CardInventory.RetrieveDeck(SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub);
		// Sized for five tiers, indexed by the tier's integer value, so a tier value outside 0–4
		// would throw.
		int[] cardTierCount = new int[5];
		foreach (Card card in matchDeck)
		{
			if (card.IsPremiumCard == false)
			{
				cardTierCount[(int)card.Tier] += 1;
			}
		}

		for (int i = 0; i < cardTierCount.Length; ++i)
		{
			UIProfileStat newStat = GameObject.Instantiate(m_ProfileStatPrefab);
			Generic.ObjectAttach(newStat.transform, m_CardGrid.transform);
			// The localisation key is built from the enum name, e.g. COMMON becomes "common" and
			// then the key "Rarity_Common"; the colour lookup uses the unchanged name "COMMON".
			string localisedString = ((Card.eTier)i).ToString().ToLower();
			newStat.Init(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation("Rarity_" + localisedString.Substring(0,1).ToUpper() + localisedString.Substring(1)), String.Format("{0}/{1}", cardTierCount[i].ToString(), "21"), SingletonMonoBehaviour<UI>.Instance.GeneralPalette.GetColour(((Card.eTier)i).ToString()));
			newStat.gameObject.SetActive(true);
		}

		m_TrophyCount.text = SingletonMonoBehaviour<BigDataController>.Instance.PlayerWallet.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount.ToString();

		// Rows are added after instantiation, so the grid must be repositioned to lay them out.
		m_CardGrid.repositionNow = true;
		m_CardGrid.Reposition();
	}

	/// <summary>
	/// Shows exactly one of the two buttons, based on the SDK's current login state.
	/// </summary>
	private void UpdateFacebookButton()
	{
		m_FacebookLoginButton.SetActive(!FB.IsLoggedIn);
		m_FacebookLogoutButton.SetActive(FB.IsLoggedIn);
	}

	private void Event_FacebookLoginCancelled()
	{
		UpdateFacebookButton();
	}

	private void Event_FacebookLoginComplete(bool lSuccess, IEnumerable<string> lPermissionsGranted)
	{
		UpdateFacebookButton();
	}

	/// <summary>
	/// Watches for the keyboard going from visible to hidden: one frame sets m_KeyboardOpen when it
	/// appears, and the first frame it is gone saves the name and clears the flag.
	/// </summary>
	protected override void LateUpdate ()
	{
		base.LateUpdate ();

		if( !m_KeyboardOpen )
		{
			if( TouchScreenKeyboard.visible )
			{
				m_KeyboardOpen = true;
			}
		}
		else
		{
			if( !TouchScreenKeyboard.visible )
			{
				SaveProfileName();
				m_KeyboardOpen = false;
			}
		}
	}

	public override void HideMenu ()
	{
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete -= Event_FacebookLoginComplete;
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginCancelled -= Event_FacebookLoginCancelled;

		base.HideMenu ();
		// Tier rows are destroyed here because CardStats adds new ones on every show.
		Generic.DestroyChildren( m_CardGrid.gameObject );
	}

	public void ButtonEvent_Cancel()
	{
		HideMenu();
	}

	public void ButtonEvent_Facebook()
	{
		// When logged in, logout happens only after the user confirms in a yes/no message;
		// otherwise a login attempt starts.
		bool isLoggedIn = SingletonMonoBehaviour<GameController>.Instance.Facebook.IsLoggedIn();

		if( isLoggedIn )
		{
			Debug.Log("[ProfileStatsPopup] Logged in to Facebook returned true.  Log out");
			GenericMessage lMessage = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
			lMessage.DisplayYesNoMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.FacebookLogoutBody), delegate {
					FacebookController.Logout();
				}, null);
		}
		else
		{
			Debug.Log("[ProfileStatsPopup] Attempting to connect to Facebook.");
			FacebookController.TryFacebookLogin();
		}
		// The login events call UpdateFacebookButton again when a login completes or is cancelled.
		UpdateFacebookButton();
	}

	public void Event_NameChanged()
	{
	}

	public void Event_NameSubmitted()
	{
		SaveProfileName();
	}

	/// <summary>
	/// Sends the name only when it is non-empty and differs from the last saved one.
	/// </summary>
	private void SaveProfileName()
	{
		if( !string.IsNullOrEmpty(m_ProfileName.value) && m_OriginalProfileName != m_ProfileName.value )
		{
			new GameSparks.Api.Requests.LogEventRequest_SaveManagerName().Set_ManagerName(m_ProfileName.value).Send((response) =>
				{
					if (response.HasErrors)
					{
						// Only a profanity error shows the not-allowed marker; other errors leave
						// the popup unchanged.
						if (response.Errors.ContainsKey("ProfanityError"))
						{
							m_NotAllowed.SetActive(true);
						}
					}
					else
					{
						m_NotAllowed.SetActive(false);
						// Records the accepted name so later checks compare against it, and passes
						// any returned profile to ProfilePicHandler.
						m_OriginalProfileName = m_ProfileName.value;
						if (response.ScriptData != null && response.ScriptData.ContainsKey("PlayerProfile") == true)
						{
							SingletonMonoBehaviour<ProfilePicHandler>.Instance.UpdatePlayerProfile(response.ScriptData.GetGSData("PlayerProfile"));
						}
					}
				});
		}
	}
}
