/*
 * Drives the settings popup: music, sound and notification toggles, the build and user-ID labels,
 * Facebook login/logout and purchase restore. Each toggle flips its user setting, plays an on or
 * off sound, and recolours its sprites through RefreshSprites. Start and ShowMenu both remove and
 * then re-add the Facebook event handlers, so each handler is subscribed at most once, and those
 * events refresh the Facebook label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class SettingsMenu : UIPopup
{
	[SerializeField]
	private UISprite[] m_AudioSprites;
	[SerializeField]
	private UISprite[] m_MusicSprites;
	[SerializeField]
	private UISprite[] m_NotificationSprites;

	[SerializeField]
	private UILabel m_BuildLabel;

	[SerializeField]
	private UILabel m_FacebookLabel;

	[SerializeField]
	private UILabel m_IdentifierLabel;

	[SerializeField]
	private Color m_ToggleEnabledColour;

	[SerializeField]
	private Color m_ToggleDisabledColour;

	[SerializeField]
	private GameObject m_TutorialResetButton;

	[SerializeField]
	private GameObject m_RestorePurchasesButton;

	[Header("Sounds")]
	[SerializeField] private IxmeZa.FFSoundMarker m_OnSFX;
	[SerializeField] private IxmeZa.FFSoundMarker m_OffSFX;

	protected override string m_ScreenName { get{ return "SettingsInner"; } }

	public override void Awake()
	{
		base.Awake();
	}

	public override void ShowMenu ()
	{
		base.ShowMenu ();
		// The tutorial reset and restore purchases buttons are always hidden when the menu opens.
		m_TutorialResetButton.SetActive (false);

		RefreshSprites(m_MusicSprites, SingletonMonoBehaviour<User>.Instance.MusicOn);
		RefreshSprites(m_AudioSprites, SingletonMonoBehaviour<User>.Instance.SfxOn);
		RefreshSprites(m_NotificationSprites, SingletonMonoBehaviour<User>.Instance.IsRegisteredForLocalNotifications);

		GameSparksManager gsManager = GameObject.FindObjectOfType<GameSparksManager>();
		// Shows the GameSparks user ID; unlike ButtonEvent_CopyUserID, there is no null check on
		// the manager here.
		m_IdentifierLabel.text = gsManager.authenticationData.UserId;

		if( m_RestorePurchasesButton != null )
		{
			m_RestorePurchasesButton.SetActive( false );
		}

		// Removing before adding keeps a single subscription even though Start and every ShowMenu
		// subscribe.
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete -= Event_FacebookLoginComplete;
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete += Event_FacebookLoginComplete;
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginCancelled -= Event_FacebookLoginCancelled;
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginCancelled += Event_FacebookLoginCancelled;
		RefreshFacebookLabel();
	}

	/// <summary>
	/// Prefixes the configured app version with "v", e.g. "1.2" gives "v1.2".
	/// </summary>
	public static string BuildVersionLabel { get { return string.Format("v{0}", BuildConfig.GetData("AppVersion")); } }

	public override void Start()
	{
		if( m_BuildLabel != null )
		{
			m_BuildLabel.text = BuildVersionLabel;
		}
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginCancelled -= Event_FacebookLoginCancelled;
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginCancelled += Event_FacebookLoginCancelled;
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete -= Event_FacebookLoginComplete;
		SingletonMonoBehaviour<GameController>.Instance.Facebook.FacebookLoginComplete += Event_FacebookLoginComplete;

		base.Start();
	}

	/// <summary>
	/// Plays the on sound when a setting ends enabled and the off sound when it ends disabled.
	/// </summary>
	private void PlaySFX( bool lIsButtonOn )
	{
		if( lIsButtonOn )
		{
			m_OnSFX.Play( null );
		}
		else
		{
			m_OffSFX.Play( null );
		}
	}

	public void ButtonEvent_ToggleMusic()
	{
       	SingletonMonoBehaviour<User>.Instance.MusicOn = !SingletonMonoBehaviour<User>.Instance.MusicOn;

		// Passes the new value, so turning music on plays the on sound.
		PlaySFX( SingletonMonoBehaviour<User>.Instance.MusicOn );

		RefreshSprites(m_MusicSprites, SingletonMonoBehaviour<User>.Instance.MusicOn);
	}

	public void ButtonEvent_ToggleSound()
	{
		SingletonMonoBehaviour<User>.Instance.SfxOn = !SingletonMonoBehaviour<User>.Instance.SfxOn;

		PlaySFX( SingletonMonoBehaviour<User>.Instance.SfxOn );

		RefreshSprites(m_AudioSprites, SingletonMonoBehaviour<User>.Instance.SfxOn);
	}

	/// <summary>
	/// Shows a wait message, then replaces it with a success or failure message when the store
	/// manager calls back with the result.
	/// </summary>
	public void ButtonEvent_RestorePurchasesPressed()
	{
		PlaySFX( true );

		GenericMessage lMessage = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
		lMessage.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.PleaseWait), null, null, false, false, false);

		SingletonMonoBehaviour<FenmevoGSStoreManager>.Instance.RestorePurchases( lSuccess => {
				// The message screen is looked up again in the callback and skipped if it is not
				// available.
				lMessage = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
				if( lMessage != null )
				{
					if( lSuccess == true )
					{
						lMessage.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Restore_Successful), null, null, false, true, true);
					}
					else
					{
						lMessage.DisplaySimpleMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Restore_Failed), null, null, false, true, true);
					}
				}
			} );
	}

	public void ButtonEvent_ToggleLocalNotifications()
	{
		// The manager performs the toggle; the new state is then read back from the user's
		// registration flag.
		SingletonMonoBehaviour<LocalNotificationManager>.Instance.ToggleLocalNotifications();

		PlaySFX( SingletonMonoBehaviour<User>.Instance.IsRegisteredForLocalNotifications );

		RefreshSprites(m_NotificationSprites, SingletonMonoBehaviour<User>.Instance.IsRegisteredForLocalNotifications);
	}

	/// <summary>
	/// Applies the enabled or disabled colour to every sprite in the group.
	/// </summary>
	private void RefreshSprites( UISprite[] lSprites, bool lControlValue )
	{
		for (int i = 0; i < lSprites.Length; ++i)
		{
			lSprites[i].color = lControlValue ? m_ToggleEnabledColour : m_ToggleDisabledColour;
		}
	}

	public void ButtonEvent_ResetTutorial()
	{
	}

	public void ButtonEvent_FacebookLoginToggle()
	{
		bool isLoggedIn = SingletonMonoBehaviour<GameController>.Instance.Facebook.IsLoggedIn();

		// The on sound plays when a login is about to start, the off sound for a logout.
		PlaySFX( !isLoggedIn );

		if( isLoggedIn )
		{
			Debug.Log("[SettingsMenu] Logged in to Facebook returned true.  Log out");
			GenericMessage lMessage = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
			lMessage.DisplayYesNoMessage(SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.FacebookLogoutBody), delegate {
					FacebookController.Logout();
				}, null);
		}
		else
		{
			Debug.Log("[SettingsMenu] Attempting to connect to Facebook.");
			// The label shows the connecting text until a login event calls RefreshFacebookLabel.
			m_FacebookLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Connecting);
			FacebookController.TryFacebookLogin();
		}
	}

	private void Event_FacebookLoginCancelled()
	{
		RefreshFacebookLabel();
	}

	private void Event_FacebookLoginComplete( bool lSuccess, IEnumerable<string> lPermissionsGranted )
	{
		RefreshFacebookLabel();
	}

	/// <summary>
	/// Shows the Facebook name when logged in, otherwise the localised login text; it does nothing
	/// if the label is not assigned.
	/// </summary>
	public void RefreshFacebookLabel()
	{
		if( m_FacebookLabel != null )
		{
			if( SingletonMonoBehaviour<GameController>.Instance.Facebook.IsLoggedIn() )
			{
				m_FacebookLabel.text = SingletonMonoBehaviour<User>.Instance.FacebookName;
			}
			else
			{
				m_FacebookLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Login);
			}
		}
	}

	/// <summary>
	/// Runs the reset steps in order: server data is cleared first, then player data, and only if
	/// both succeed are the local caches, user settings and bulletin saves cleared. A failure at
	/// either step shows a message and stops.
	/// </summary>
	private void ResetUserAccount()
	{
		GenericMessage lMessage = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
		ServerData.ServerDataController.Instance.ClearAllData( (lServerDataSuccess) =>
			{
				if( lServerDataSuccess == true )
				{
					SingletonMonoBehaviour<BigDataController>.Instance.ResetPlayerData( delegate ( bool lSuccess )
					{
						if( lSuccess == true )
						{
							GameSparksUserDataCache.ClearUserDataCache();
							SingletonMonoBehaviour<User>.Instance.ResetAll();
							SingletonMonoBehaviour<BulletinManager>.Instance.ClearSaves();

							lMessage.DisplaySimpleMessage("You need to reboot the App", null, null, false, false, true);
						}
						else
						{
							lMessage.DisplaySimpleMessage("Failed to reset data on the server, please try again later.", null, null, false, true, false);
						}
					});
				}
				else
				{
					lMessage.DisplaySimpleMessage("Failed to reset Server Player Data, please try again later.", null, null, false, true, false);
				}
			});
	}

	public void ButtonEvent_CopyUserID()
	{
		GameSparksManager gsManager = GameObject.FindObjectOfType<GameSparksManager>();
		if( gsManager != null )
		{
			// Writes the ID to the system clipboard.
			GUIUtility.systemCopyBuffer = gsManager.authenticationData.UserId;
		}
	}
}
