/*
 * Sends one nudge using the five-slot nudge layout in RTDataPacketUtil, with the base's default
 * reliable delivery.
 */
using GameSparks.RT;
using UnityEngine;

public class SingleNudgeDataPacket : RTDataPacket<SingleNudgeDataPacketParameters> {
    public const int OP_CODE = 212;

    public SingleNudgeDataPacket() : base( OP_CODE ) { }

    protected override bool Deserialise( RTData lRTData ) {
        int lPuckIndex = -1;
        int lTeamIndex = -1;
        BriviRix.FixedMath.FpVector2 lForce = BriviRix.FixedMath.FpVector2.zero;
        bool lJump = false;
        bool lSuccess = RTDataPacketUtil.DeserialiseNudgeData( lRTData, ref lPuckIndex, ref lTeamIndex, ref lForce, ref lJump );

        // Parameters are replaced only when all five fields were read; otherwise the previous
        // parameters stay and TryReceive logs the failure.
        if ( lSuccess ) {
            parameters = new SingleNudgeDataPacketParameters();
            parameters.nudgeData = new NudgeData {
                puckIndex = lPuckIndex,
                teamIndex = lTeamIndex,
                jump = lJump,
                force = lForce
            };
        }

        return lSuccess;
    }

    protected override bool Serialise( RTData lRTData ) {
        // Sending needs parameters set through Setup, which the base CanSend checks before this
        // runs.
        RTDataPacketUtil.SerialiseNudgeData( lRTData, parameters.nudgeData );

        return true;
    }
}
