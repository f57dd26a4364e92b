/*
 * Carries an animation change for one player as RTData keys 1 to 8. On receipt it fills a fresh
 * AnimationDataPacketParameters, and on send it writes the current parameters. Serialise and
 * Deserialise must use the same key for each field, or the receiving side misreads it.
 */
using GameSparks.RT;
using UnityEngine;

public sealed class AnimationDataPacket : RTDataPacket<AnimationDataPacketParameters>
{
	public AnimationDataPacket() : base(OP_CODE)
	{
		// Animation updates are sent unreliable and sequenced instead of with the base class's
		// default delivery intent.
		base.DeliveryIntent = GameSparksRT.DeliveryIntent.UNRELIABLE_SEQUENCED;
	}

	protected override bool Deserialise(RTData lRTData)
	{
		this.parameters = new AnimationDataPacketParameters();
		// The reads are combined with & rather than &&, so each later key is still read after an
		// earlier failure, and the result is false if any read failed.
		bool success = RTDataPacketUtil.GetString(1u, lRTData, ref this.parameters.animationString);
		success &= RTDataPacketUtil.GetInt(2u, lRTData, ref this.parameters.playerNumber);
		success &= RTDataPacketUtil.GetInt(3u, lRTData, ref this.parameters.teamNumber);
		success &= RTDataPacketUtil.GetBool(4u, lRTData, ref this.parameters.boolSet);
		success &= RTDataPacketUtil.GetBool(5u, lRTData, ref this.parameters.boolParameter);
		success &= RTDataPacketUtil.GetBool(6u, lRTData, ref this.parameters.floatSet);
		success &= RTDataPacketUtil.GetFloat(7u, lRTData, ref this.parameters.floatParameter);
		return success & RTDataPacketUtil.GetRTVector(8u, lRTData, ref this.parameters.faceDirection);
	}

	protected override bool Serialise(RTData lRTData)
	{
		lRTData.SetString(1u, this.parameters.animationString);
		lRTData.SetInt(2u, this.parameters.playerNumber);
		lRTData.SetInt(3u, this.parameters.teamNumber);
		RTDataPacketUtil.SetBool(4u, lRTData, this.parameters.boolSet);
		RTDataPacketUtil.SetBool(5u, lRTData, this.parameters.boolParameter);
		RTDataPacketUtil.SetBool(6u, lRTData, this.parameters.floatSet);
		lRTData.SetFloat(7u, this.parameters.floatParameter);
		lRTData.SetRTVector(8u, this.parameters.faceDirection);
		return true;
	}

	public const int OP_CODE = 204;
}
