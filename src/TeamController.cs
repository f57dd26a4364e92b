/*
 * Per-team component exposing the players' trail colour and whether the team is controlled locally
 * or remotely, plus shared team constants and a static score-changed event.
 */
using System;
using BriviRix;
using UnityEngine;
using AdvancedInspector;

public class TeamController : MonoBehaviour
{
    #region Types
    public enum eControllingPlayerType
    {
        Local,
        Remote,
    }

    public enum TeamType
    {
        Any,
        TeamA,
        TeamB,
    }
    #endregion
    #region Data
    [SerializeField]
    [Tooltip("Colour to apply to the trail of the players.")]
    private Color m_TrailColour = Color.white;

    private eControllingPlayerType m_ControllingPlayerType; 
	#endregion
	#region Generic Broadcasters
	private static event Action<TeamController, int> m_OnScoreChanged;
	public static event Action<TeamController, int> OnScoreChanged
	{
		// Removing before adding means a handler subscribed twice is still called once per raise,
		// and a single remove detaches it completely.
		add
		{
			m_OnScoreChanged -= value;
			m_OnScoreChanged += value;
		}

		remove { m_OnScoreChanged -= value; }
	}
	#endregion
	#region Properties
	public Color TrailColour { get { return m_TrailColour; } }
	public eControllingPlayerType ControllingPlayerType { get { return m_ControllingPlayerType; } }
	#endregion

	public const float GRAYSCALE = 0.75f;
	public const float RECOVERY_TIME = 0.4f;

    public static readonly string LOCAL_TEAM_KIT_DEFINITION_NAME = "Stripped";
    public static readonly string REMOTE_TEAM_KIT_DEFINITION_NAME = "Checkered";

}
