using System;
using System.Linq;

public class PlayerRemote : PlayerBase
{
    private Action<Puck> m_OnNudgeTakenCallBack;
    private ShotSelection m_PlayerShot;

    public PlayerRemote(string lClientID, string lName) : base(lClientID, lName)
    {
        
    }

    public override void TakeTurn(Action<ShotData> lOnShotTaken)
    {
        base.TakeTurn(lOnShotTaken);
    }

    public override void EndTurn()
    {
        base.EndTurn();
    }

    public void OnRemoteShotDataRecieved(ShotData lShotMessage)
    {
        UnityEngine.Debug.Log("PlayerRemote shot data recieved.");
        // A shot is applied only when at least one of the X and Z forces is non-zero. Otherwise the message
        // is dropped and no callback runs.
        if (lShotMessage.X_Force != BrivaRo.Physics2D.FpValue.zero || lShotMessage.Z_Force != BrivaRo.Physics2D.FpValue.zero)
        {
            // A missing team or an out-of-range index logs a warning and leaves the turn
            // unprocessed.
            if (UserTeam.Players == null || lShotMessage.puckIndex < 0 || lShotMessage.puckIndex >= UserTeam.Players.Count())
            {
                UnityEngine.Debug.LogWarning("PlayerRemote shot data has an invalid puck index.");
                return;
            }
            Puck lNetworkPuck = UserTeam.Players[lShotMessage.puckIndex];
            lNetworkPuck.BallController.SetShotType(lShotMessage.BallControlShotType);
            ProcessTurnCallback(lNetworkPuck, lShotMessage.X_Force, lShotMessage.Z_Force);
        }
    }
}
