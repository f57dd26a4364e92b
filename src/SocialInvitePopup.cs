/*
 * Shows a pending friend challenge with both players' wins and pictures while waiting for the
 * friend to answer. ShowMenu subscribes to the challenge started and declined events and registers
 * with the suspension controller, and HideMenu undoes both. Suspending the app or quitting while
 * the popup is open withdraws the challenge, and resuming closes the popup. A start plays the
 * "Joined" tween, and JoinedCallback opens the match; a decline plays "Declined", and
 * DeclinedCallback shows the OK button.
 */
using UnityEngine;
using GameSparks.Api.Messages;

public class SocialInvitePopup : UIPopup, ISuspendable
{
	[SerializeField] private TweenGroupController			m_TweenGroupController;

	[SerializeField] private UILabel m_UserWin;
	[SerializeField] private UITexture m_UserProfilePic;
	[SerializeField] private UILabel m_FriendName;
	[SerializeField] private UILabel m_FriendWin;
	[SerializeField] private UITexture m_FriendProfilePic;
	[SerializeField] private UILabel m_FriendStatus;
	[SerializeField] private GameObject m_ButtonOK;
	[SerializeField] private GameObject m_ButtonCancel;
	[SerializeField] private GameObject m_AcceptedParticles;
	[SerializeField] private GameObject m_WaitingMessage;

	protected override string m_ScreenName{ get { return "SocialInvitePopupInner"; } }

	/// <summary>
	/// Identifies the challenge to withdraw or start the match with.
	/// </summary>
	private string m_ChallengeInstanceId;
	private SocialFriend m_SocialFriend;

	public void ShowMenu(string lChallengeInstanceId, SocialFriend lSocialFriend)
	{
		m_ChallengeInstanceId = lChallengeInstanceId;
		m_SocialFriend = lSocialFriend;

		//set Display values
		ButtonCancel(true);
		ButtonOk(false);
		AcceptedParticles(false);
		WaitingMessage(true);

		SingletonMonoBehaviour<BrivaRo.KoS.ChallengeFriendController>.Instance.OnChallengeStarted += ProcessChallengeStartedMessage;
		SingletonMonoBehaviour<BrivaRo.KoS.ChallengeFriendController>.Instance.OnChallengeDeclined += ProcessChallengeDeclinedMessage;

		if(m_UserWin != null)
		{
			// The user's label shows the friend's "Wins" entry and the friend's label shows its
			// "Losses" entry.
			m_UserWin.text = lSocialFriend.VersusData["Wins"].ToString();
		}
		m_UserProfilePic.mainTexture = SingletonMonoBehaviour<ProfilePicHandler>.Instance.ProfilePicture;
		if(m_FriendName != null)
		{
			m_FriendName.text = ProfilePicHandler.NameConverter(lSocialFriend.DisplayName);
		}
		if(m_FriendWin != null)
		{
			m_FriendWin.text = lSocialFriend.VersusData["Losses"].ToString();
		}
		// The friend's picture is fetched by the friend's "FB" external ID and set when the
		// callback returns.
		SingletonMonoBehaviour<ProfilePicHandler>.Instance.GetFriendPic(lSocialFriend.ExternalIds["FB"], FriendProfilePhotoCallback);
		SingletonMonoBehaviour<SuspensionController>.Instance.Register(this);

		ResetTweens();
		PlayTween("Intro");

		base.ShowMenu();
	}

	public override void HideMenu ()
	{
		base.HideMenu ();
		SingletonMonoBehaviour<SuspensionController>.Instance.Unregister(this);
		SingletonMonoBehaviour<BrivaRo.KoS.ChallengeFriendController>.Instance.OnChallengeStarted -= ProcessChallengeStartedMessage;
		SingletonMonoBehaviour<BrivaRo.KoS.ChallengeFriendController>.Instance.OnChallengeDeclined -= ProcessChallengeDeclinedMessage;
	}

	private void FriendProfilePhotoCallback(Texture lTexture2d)
	{
		m_FriendProfilePic.mainTexture = lTexture2d;
	}

	public void OnSuspend(bool lFullSuspend)
	{
		WithdrawSentChallenge();
	}

	public void OnApplicationQuit()
	{
		if(IsScreenActive)
		{
			// Withdraws only while the popup is open, so a closed popup leaves nothing to cancel.
			WithdrawSentChallenge();		}
	}

	public void OnResume(bool lFullSuspend, float lDurationOfSuspend, bool lWillTriggerRestart)
	{
		HideMenu();
	}

	private void PlayTween(string lName)
	{
		if(m_TweenGroupController != null)
			m_TweenGroupController.PlayTweenGroupForward( lName, false, true );
	}

	private void ResetTweens()
	{
		if(m_TweenGroupController != null)
			m_TweenGroupController.Reset ();
	}

	private void WithdrawSentChallenge()
	{
		SingletonMonoBehaviour<BrivaRo.KoS.ChallengeFriendController>.Instance.WithdrawSentChallenge(m_ChallengeInstanceId, null, null);
	}

	private void AcceptedParticles(bool lShow)
	{
		if(m_AcceptedParticles != null)
			m_AcceptedParticles.gameObject.SetActive(lShow);
	}

	private void WaitingMessage(bool lShow)
	{
		if(m_WaitingMessage != null)
			m_WaitingMessage.gameObject.SetActive(lShow);
	}

	private void ButtonCancel(bool lShow)
	{
		if(m_ButtonCancel != null)
			m_ButtonCancel.gameObject.SetActive(lShow);
	}

	private void ButtonOk(bool lShow)
	{
		if(m_ButtonOK != null)
			m_ButtonOK.gameObject.SetActive(lShow);
	}

	#region UI callbacks

	public void ButtonEvent_Cancel()
	{
		HideMenu();
		// Cancelling both closes the popup and withdraws the challenge, unlike OK, which only
		// closes.
		WithdrawSentChallenge();
	}

	public void ButtonEvent_Ok()
	{
		HideMenu();
	}

	#endregion

	#region Challenge callbacks

	private void ProcessChallengeStartedMessage(ChallengeStartedMessage._Challenge lChallenge)
	{
		// The friend joined, so cancelling is no longer offered and the waiting message is
		// replaced by particles.
		ButtonCancel(false);
		AcceptedParticles(true);
		WaitingMessage(false);
		PlayTween("Joined");
	}

	public void JoinedCallback()
	{
		HideMenu();
		MainMenu mainMenu = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
		// Starts the match with the stored challenge ID after hiding the popup.
		mainMenu.StartMatch(null, m_ChallengeInstanceId);
	}

	private void ProcessChallengeDeclinedMessage(ChallengeDeclinedMessage._Challenge lChallenge)
	{
		ButtonCancel(false);
		WaitingMessage(false);
		PlayTween("Declined");
	}

	public void DeclinedCallback()
	{
		// OK appears only in the declined flow, letting the user close the popup.
		ButtonOk(true);
	}

	#endregion
}
