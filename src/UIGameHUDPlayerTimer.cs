using UnityEngine;

/// <summary>
/// This is supposed to be a component that will respond to the opposition team
/// being active to allow players to take their shot.
/// </summary>
public class UIGameHUDPlayerTimer : UIComponent
{
    [SerializeField]
    [Tooltip("Which type of controlling player that uses this timer. Local = On Device, Remote = Opponent")]
    private TeamController.eControllingPlayerType lControllingPlayerType;
    [SerializeField]
    [Tooltip("Tween used for flashing the timer.")]
    private UITweener m_FlashingTween;

	/// <summary>
	/// Listens for turn switches and kick-off. Both route to SetActiveTeam with the team whose turn
	/// it is.
	/// </summary>
	protected override void OnSetup(UIScreen lUIScreen)
    {
		base.OnSetup (lUIScreen);
        Debug.Log("Gameobject: " + name);
        SingletonMonoBehaviour<MatchController>.Instance.OnTurnSwitched += Event_OnTurnSwitched;
        SingletonMonoBehaviour<MatchController>.Instance.OnKickOff += Event_OnKickOff;
    }

    private void SetActiveTeam(TeamController lActiveTeam)
    {
    }

    private void Event_OnTurnSwitched(TeamController lActiveTeam)
    {
        SetActiveTeam(lActiveTeam);
    }

    private void Event_OnKickOff(TeamController lActiveTeam)
    {
        SetActiveTeam(lActiveTeam);
    }
}
