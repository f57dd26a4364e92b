using UnityEngine;

/// <summary>
/// Shown while matchmaking or rejoining a match, with a message that can change as it waits.
/// </summary>
public class LookingForOpponentScreen : UIScreen
{
	[SerializeField]
	private UILabel m_MessageLabel;

	protected override string m_ScreenName { get { return "LookingForOpponentInner"; } }

	public void SwitchMessage(string lMessage)
	{
		m_MessageLabel.text = lMessage;
	}
}
