/*
 * Fills one friend row from a SocialFriend: name, win tallies, online and in-match markers, a
 * background for the friend's state and a profile picture. The friend must be assigned through
 * GetSocialFriend before UpdateUI or any button runs, since those read it directly. Request,
 * accept and decline go through ChallengeFriendController. Their success callbacks update the
 * row's state, open the invite popup or start the match, while failures are logged and some are
 * shown as a message.
 */
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using BrivaRo.KoS;

public class UIFriendPanel : MonoBehaviour
{
	[SerializeField]
	private GameObject m_BG_Normal;

	[SerializeField]
	private GameObject m_BG_Waiting;

	[SerializeField]
	private GameObject m_BG_Request;

	[SerializeField]
	private GameObject m_BG_Start;

	[SerializeField]
	private GameObject m_InMatch;

	[SerializeField]
	private GameObject m_InMenu;

	[SerializeField]
	private GameObject m_OnLine;

	[SerializeField]
	private GameObject m_OffLine;

	[SerializeField]
	private UILabel m_FriendName;

	[SerializeField]
	private UILabel m_FriendWin;

	[SerializeField]
	private UILabel m_UserWin;

	[SerializeField]
	private UITexture m_ProfilePic;

	[SerializeField]
	private TweenGroupController m_TweenGroupController;

	private Texture m_DownloadedProfilePic;

	private string m_GSID;

	private SocialFriend m_SocialFriend;

	public SocialFriend GetSocialFriend
	{
		get
		{
			return m_SocialFriend;
		}
		set
		{
			m_SocialFriend = value;
		}
	}

	/// <summary>
	/// Reads and writes through to the friend object, so the id is stored on the SocialFriend
	/// itself.
	/// </summary>
	public string ChallengeInstanceId
	{
		get
		{
			return m_SocialFriend.ChallengeInstanceId;
		}
		set
		{
			m_SocialFriend.ChallengeInstanceId = value;
		}
	}

	public void OnEnable()
	{
		PlayTween("Intro");
	}

	public void UpdateUI()
	{
		// The GameSparks id is cached here for ButtonEvent_Request.
		m_GSID = m_SocialFriend.GameSparksID;
		UpdatePoints();
		if (m_FriendName != null)
		{
			m_FriendName.text = ProfilePicHandler.NameConverter(m_SocialFriend.DisplayName);
		}
		UpdateOnlineStatus(m_SocialFriend.IsOnline);
		UpdateMatchStatus(m_SocialFriend.InMatch);
		ChangeState(m_SocialFriend.State);
		// The picture is requested only until one has arrived; the callback stores and shows it
		// whenever it comes back.
		if (m_DownloadedProfilePic == null)
		{
			SingletonMonoBehaviour<ProfilePicHandler>.Instance.GetFriendPic(m_SocialFriend.ExternalIds["FB"], ProfilePhotoCallback);
		}
	}

	private void UpdateMatchStatus(bool lInMatch)
	{
		if (m_InMatch != null)
		{
			m_InMatch.SetActive(lInMatch);
		}
		if (m_InMenu != null)
		{
			m_InMenu.SetActive(!lInMatch);
		}
	}

	private void UpdateOnlineStatus(bool lOnline)
	{
		if (m_OnLine != null)
		{
			m_OnLine.SetActive(lOnline);
		}
		if (m_OffLine != null)
		{
			m_OffLine.SetActive(!lOnline);
		}
	}

	private void UpdatePoints()
	{
		if (m_FriendWin != null)
		{
			// The friend's label takes the "Losses" entry and the user's label takes the "Wins"
			// entry of VersusData.
			m_FriendWin.text = m_SocialFriend.VersusData["Losses"].ToString();
		}
		if (m_UserWin != null)
		{
			m_UserWin.text = m_SocialFriend.VersusData["Wins"].ToString();
		}
	}

	private void ProfilePhotoCallback(Texture lTexture2d)
	{
		m_DownloadedProfilePic = lTexture2d;
		m_ProfilePic.mainTexture = m_DownloadedProfilePic;
	}

	/// <summary>
	/// Each background shows only for its own state, and a state matching none of the four hides
	/// them all. The state is written back to the friend so later calls see it.
	/// </summary>
	private void ChangeState(eFriendState lState)
	{
		if (m_BG_Normal != null)
		{
			m_BG_Normal.SetActive(lState == eFriendState.Normal);
		}
		if (m_BG_Waiting != null)
		{
			m_BG_Waiting.SetActive(lState == eFriendState.WaitingForFriend);
		}
		if (m_BG_Request != null)
		{
			m_BG_Request.SetActive(lState == eFriendState.FriendRequest);
		}
		if (m_BG_Start != null)
		{
			m_BG_Start.SetActive(lState == eFriendState.StartMatch);
		}
		m_SocialFriend.State = lState;
	}

	private void PlayTween(string lName)
	{
		if (m_TweenGroupController != null)
		{
			m_TweenGroupController.PlayTweenGroupForward(lName, false, true);
		}
	}

	public void ButtonEvent_Request()
	{
		if (CheckStartMatch())
		{
			// On success the returned instance id is stored on the friend, the row returns to
			// normal and the invite popup opens for that challenge.
			SingletonMonoBehaviour<ChallengeFriendController>.Instance.SendChallengeRequest(m_GSID, HandleErrorResponse, delegate(CreateChallengeResponse lResponse)
			{
				ChallengeInstanceId = lResponse.ChallengeInstanceId;
				ChangeState(eFriendState.Normal);
				SingletonMonoBehaviour<UI>.Instance.GetScreen<SocialInvitePopup>().ShowMenu(ChallengeInstanceId, m_SocialFriend);
			});
		}
	}

	public void ButtonEvent_Accept()
	{
		// Accepting needs an instance id from an earlier challenge as well as the main menu
		// allowing a match.
		if (!string.IsNullOrEmpty(ChallengeInstanceId) && CheckStartMatch())
		{
			SingletonMonoBehaviour<ChallengeFriendController>.Instance.AcceptReceivedChallenge(ChallengeInstanceId, HandleErrorResponse, delegate
			{
				StartMatch();
			});
		}
	}

	public void ButtonEvent_Decline()
	{
		// Declining has no such checks and returns the row to normal on success.
		SingletonMonoBehaviour<ChallengeFriendController>.Instance.DeclineReceivedChallenge(ChallengeInstanceId, HandleErrorResponse, delegate
		{
			ChangeState(eFriendState.Normal);
		});
	}

	private void HandleErrorResponse(GSData lResponse)
	{
		Debug.LogWarning("[UIFriendPanel] Error: " + ((lResponse == null) ? "No Response Object" : lResponse.JSON));
		if (lResponse != null)
		{
			// A rate limit key takes precedence over an invalid key; any other error is only
			// logged.
			if (lResponse.ContainsKey("RateLimitExceeded"))
			{
				ShowError(LocalisationEnum.Error_Social_RateLimited);
			}
			else if (lResponse.ContainsKey("Invalid"))
			{
				ShowError(LocalisationEnum.Error_Social_Cancelled);
			}
		}
	}

	private void ShowError(LocalisationEnum lError)
	{
		string localisation = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lError);
		GenericMessage screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<GenericMessage>();
		screen.DisplaySimpleMessage(localisation, null, null, false, true, false);
	}

	private void StartMatch()
	{
		MainMenu screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
		screen.StartMatch(null, ChallengeInstanceId);
	}

	private bool CheckStartMatch()
	{
		// Delegates to the main menu, which decides whether a match may start now.
		MainMenu screen = SingletonMonoBehaviour<UI>.Instance.GetScreen<MainMenu>();
		return screen.CheckStartMatch();
	}
}
