/*
 * Sends a force applied to one team's puck, together with a force percentage, as RTData keys 1 to
 * 4. It uses unreliable sequenced delivery, like the animation packet. Serialise and Deserialise
 * must agree on every key.
 */
using GameSparks.RT;
using UnityEngine;

public class ForceControlDataPacket : RTDataPacket<ForceControlDataPacketParameters>
{
	public ForceControlDataPacket() : base(OP_CODE)
	{
		base.DeliveryIntent = GameSparksRT.DeliveryIntent.UNRELIABLE_SEQUENCED;
	}

	protected override bool Deserialise(RTData lRTData)
	{
		this.parameters = new ForceControlDataPacketParameters();
		// & keeps each later read running after a failure, and any failed read makes the result
		// false.
		bool success = RTDataPacketUtil.GetInt(1u, lRTData, ref this.parameters.puckIndex);
		success &= RTDataPacketUtil.GetInt(2u, lRTData, ref this.parameters.teamIndex);
		success &= RTDataPacketUtil.GetRTVector(3u, lRTData, ref this.parameters.force);
		return success & RTDataPacketUtil.GetFloat(4u, lRTData, ref this.parameters.forcePercentage);
	}

	protected override bool Serialise(RTData lRTData)
	{
		lRTData.SetInt(1u, this.parameters.puckIndex);
		lRTData.SetInt(2u, this.parameters.teamIndex);
		lRTData.SetRTVector(3u, this.parameters.force);
		lRTData.SetFloat(4u, this.parameters.forcePercentage);
		return true;
	}

	public const int OP_CODE = 205;
}
