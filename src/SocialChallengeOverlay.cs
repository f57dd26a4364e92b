/*
 * Shows a timed toast when a friend's challenge arrives, with accept and decline buttons. Start
 * subscribes HandleIncomingChallenge to the challenge controller. ShowNotification activates the
 * root, plays the tween forward and starts a countdown. Update runs that countdown down to
 * HideNotification, which plays the tween in reverse; OnNotificationFinished then deactivates the
 * root. m_NotificationVisible and m_VisibleChallengeId are shared by these handlers and the button
 * events.
 */
using UnityEngine;
using BrivaRo.KoS;
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class SocialChallengeOverlay : MonoBehaviour
{
	[SerializeField]
	private GameObject	m_NotificationRoot;

	[SerializeField]
	private float		m_NotificationVisibilityTime;
	
	[SerializeField]
	private UITweener	m_NotificationMovementTween;
	
	[SerializeField]
	private GameObject	m_AcceptButton;
	
	[SerializeField]
	private GameObject	m_DeclineButton;
	
	[SerializeField]
	private GameObject	m_KickoffButton;
	
	[SerializeField]
	private UITexture	m_FacebookImage;
	
	[SerializeField]
	private UILabel		m_NotificationLabel;
	
	/// <summary>
	/// Seconds left before the toast hides itself; Update only counts it down while it is above
	/// zero.
	/// </summary>
	private float		m_NotificationTimer;
	private bool		m_NotificationVisible;
	/// <summary>
	/// Id of the challenge the buttons act on; it is cleared on hide and on accept, and an empty
	/// value makes every button event do nothing.
	/// </summary>
	private string		m_VisibleChallengeId;

	// Use this for initialization
	void Start()
	{
		m_NotificationRoot.SetActive(false);
		m_NotificationVisible = false;
		ChallengeFriendController.Instance.OnChallengeIssued += HandleIncomingChallenge;
	}

	private void Setup(string lChallengeId)
	{
		m_VisibleChallengeId = lChallengeId;
		AcceptButton(false);
		DeclineButton(false);
		KickoffButton(false);
	}

	private void HandleIncomingChallenge(ChallengeIssuedMessage._Challenge lChallenge)
	{
		// A challenge arriving while a toast is already visible is dropped, not queued.
		if (m_NotificationVisible)
			return;
		
		SwipePanelSocial lSocialPanel = GameObject.FindObjectOfType<SwipePanelSocial>();
		if (lSocialPanel.IsActiveTarget)
			return;

		// Setup hides all three buttons first, so during a match the toast appears with no buttons
		// at all.
		Setup(lChallenge.ChallengeId);

		if (GameController.Instance.IsInMatch == false)
		{
			AcceptButton(true);
			DeclineButton(true);
			if (m_NotificationLabel != null)
			{
				string lQueryString = LocalisationManager.Instance.GetLocalisation(LocalisationEnum.ToastChallenged);
				
				// The localised template is expected to hold a {0} slot, which receives the
				// challenger's converted name.
				m_NotificationLabel.text = string.Format(
					lQueryString,
					ProfilePicHandler.NameConverter(lChallenge.Challenger.Name));
			}
			// The portrait arrives later through PictureCallback, keyed by the challenger's FB
			// external id.
			ProfilePicHandler.Instance.GetFriendPic(lChallenge.Challenger.ExternalIds.GetString("FB"), PictureCallback);
		}

		ShowNotification();
	}

	private void HandleStartedChallenge(ChallengeStartedMessage._Challenge lChallenge)
	{
		if (m_NotificationVisible)
			return;
		
		SwipePanelSocial lSocialPanel = GameObject.FindObjectOfType<SwipePanelSocial>();
		if (lSocialPanel.IsActiveTarget)
			return;

		Setup(lChallenge.ChallengeId);

        if (GameController.Instance.IsInMatch == false)
			KickoffButton(true);

		ShowNotification();
	}

	private void PictureCallback(Texture lTexture)
	{
		m_FacebookImage.mainTexture = lTexture;
	}

	public void OnNotificationFinished()
	{
		// Removes the handler that HideNotification registered, so a later forward play of the
		// same tween does not call it.
		m_NotificationMovementTween.RemoveOnFinished(new EventDelegate(OnNotificationFinished));
		m_NotificationVisible = false;
		m_NotificationRoot.SetActive(false);
	}
	
	public void ButtonEvent_Accept()
	{
		if (!string.IsNullOrEmpty(m_VisibleChallengeId))
		{
			// The id is copied and the field is nulled before the asynchronous call, so the
			// response callback still has the id, and a second press fails the empty check instead
			// of sending again.
			string lChallengeId = m_VisibleChallengeId;
			m_VisibleChallengeId = null;

			ChallengeFriendController.Instance.DeclineReceivedChallenge(
                lChallengeId,
				HandleErrorResponse,
				delegate(GameSparks.Api.Responses.DeclineChallengeResponse lResponse)
				{
					MainMenu lMenu = UI.Instance.GetScreen<MainMenu>();
					lMenu.StartMatch(null, lChallengeId);
				});

			CancelNotification();
		}
	}
	
	public void ButtonEvent_Decline()
	{
		if (!string.IsNullOrEmpty(m_VisibleChallengeId))
		{
			ChallengeFriendController.Instance.DeclineReceivedChallenge(
				m_VisibleChallengeId,
				HandleErrorResponse,
				delegate(GameSparks.Api.Responses.DeclineChallengeResponse lResponse)
				{
				});

			CancelNotification();
		}
	}
	
	public void ButtonEvent_KickOFf()
	{
		if (!string.IsNullOrEmpty(m_VisibleChallengeId))
		{
			CancelNotification();
			MainMenu lMenu = UI.Instance.GetScreen<MainMenu>();
			lMenu.StartMatch(null, m_VisibleChallengeId);
		}
	}

	/// <summary>
	/// The visibility guard keeps a repeat call from restarting the tween or the timer.
	/// </summary>
	private void ShowNotification()
	{
		if (!m_NotificationVisible)
		{
			m_NotificationRoot.SetActive(true);
			m_NotificationVisible = true;
			m_NotificationTimer = m_NotificationVisibilityTime;
			m_NotificationMovementTween.PlayForward();
		}
	}
	
	/// <summary>
	/// Setting the timer to -1 keeps Update's above-zero check from triggering the hide again while
	/// the reverse tween plays.
	/// </summary>
	private void HideNotification()
	{
		if (m_NotificationVisible)
		{
			m_VisibleChallengeId = null;
			m_NotificationTimer = -1.0f;
			m_NotificationMovementTween.SetOnFinished(OnNotificationFinished);
			m_NotificationMovementTween.PlayReverse();
		}
	}
	
	private void CancelNotification()
	{
		m_NotificationTimer = 0.0f;
	}

	/// <summary>
	/// Each frame subtracts the frame time; the frame that takes the timer to zero or below calls
	/// HideNotification once.
	/// </summary>
	private void Update()
	{
		if (m_NotificationVisible == true)
		{
			if (m_NotificationTimer > 0.0f)
			{
				m_NotificationTimer -= Time.deltaTime;
				
				if (m_NotificationTimer <= 0.0f)
				{
					HideNotification();
				}
			}
		}
	}

	private void HandleErrorResponse(GSData lError)
	{
	}

	private void AcceptButton(bool lShow)
	{
		if (m_AcceptButton != null)
		{
			m_AcceptButton.SetActive(lShow);
		}
	}
	
	private void DeclineButton(bool lShow)
	{
		if (m_DeclineButton != null)
		{
			m_DeclineButton.SetActive(lShow);
		}
	}

	private void KickoffButton(bool lShow)
	{
		if (m_KickoffButton != null)
		{
			m_KickoffButton.SetActive(lShow);
		}
	}
}
