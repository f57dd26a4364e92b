using BriviRix;
using UnityEngine;

/// <summary>
/// The "your turn" prompt of one player, played as the turn passes to that player.
/// </summary>
public class TurnInfoPrompt : MonoBehaviour
{
	[SerializeField]
	private Match.PlayerID m_PlayerID;

	[SerializeField]
	private TweenGroupController m_TweenController;

	[SerializeField]
	private string m_TurnTweenGroup = "Intro";

	/// <summary>
	/// Plays the prompt when the turn is its player's; otherwise puts it away.
	/// </summary>
	public void OnTurnChangeMessage(Match.PlayerID lPlayerID)
	{
		if (lPlayerID == m_PlayerID)
		{
			m_TweenController.PlayTweenGroupForward(m_TurnTweenGroup, false, true);
		}
		else
		{
			ResetTweenOnGoalScored();
		}
	}

	public void ResetTweenOnGoalScored()
	{
		m_TweenController.Reset();
	}
}
