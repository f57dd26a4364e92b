/*
 * Reports a goal with both scores to the server under keys 1 to 3. It is send-only: both receive
 * paths log an error and return false, and it keeps the base class's default delivery intent.
 */
using GameSparks.RT;
using UnityEngine;

public class GoalScoredDataPacket : RTDataPacket<GoalScoredDataPacketParameters>
{
	public GoalScoredDataPacket() : base(OP_CODE)
	{
	}

	protected override bool CanReceive()
	{
		Debug.LogError("[GoalScoredDataPacket]::CanReceive - Can only send to the server. This packet shouldn't have been received from anywhere so investigate why this is the case.");
		return false;
	}

	protected override bool Deserialise(RTData lRTData)
	{
		Debug.LogError("[GoalScoredDataPacket]::Deserialise - Can only send to the server. This packet shouldn't have been received from anywhere so investigate why this is the case.");
		return false;
	}

	protected override bool Serialise(RTData lRTData)
	{
		lRTData.SetLong(1u, this.parameters.timestamp);
		lRTData.SetInt(2u, this.parameters.myScore);
		lRTData.SetInt(3u, this.parameters.opponentScore);
		return true;
	}

	public const int OP_CODE = 211;
}
