/*
 * Shows a screen with a title and message, and starts the tutorial match when confirmed. The
 * three-argument overload stores the reward flag and fills both labels before showing.
 */
using UnityEngine;
using GameSparks;
using GameSparks.Api;
using GameSparks.Api.Messages;
using GameSparks.Core;

public class UpdateMessageScreen : UIScreen
{
	[SerializeField]
	UILabel					m_TitleLabel;
	[SerializeField]
	UILabel					m_MessageLabel;

	bool m_GiveReward;


	protected override string m_ScreenName
	{
		get { return "UpdateMessageInner"; }
	}

	public UpdateMessageScreen(){}


	public override void ShowMenu()
	{
		base.ShowMenu();
	}

	public void ShowMenu(bool lGivingReward, string lMessage, string lTitle)
	{
		m_GiveReward = lGivingReward;

		m_TitleLabel.text = lTitle;
		m_MessageLabel.text = lMessage;

		// Setting the labels first means the screen opens with the new text.
		base.ShowMenu();
	}

	public override void HideMenu()
	{
		base.HideMenu();
	}

	public void ButtonEvent_ConfirmPressed()
	{
		// The match is started before the screen hides.
		SingletonMonoBehaviour<GameController>.Instance.StartTutorialMatch();
		HideMenu();
	}
}
