/*
 * Receive-only notice naming a disconnected player. CanSend refuses to send, Serialise throws, and
 * Deserialise reads the player ID from key 1.
 */
using GameSparks.RT;
using System;
using UnityEngine;

public class PlayerDisconnectedDataPacket : RTDataPacket<PlayerDisconnectDataPacketParameters>
{
	public PlayerDisconnectedDataPacket() : base(OP_CODE)
	{
	}

	protected override bool CanSend()
	{
		return false;
	}

	protected override bool Deserialise(RTData lRTData)
	{
		this.parameters = new PlayerDisconnectDataPacketParameters();
		return RTDataPacketUtil.GetString(1u, lRTData, ref this.parameters.playerId);
	}

	protected override bool Serialise(RTData lRTData)
	{
		throw new NotImplementedException("[PlayerDisconnectedDataPacket]::Serialise - Not implemented because this packet only sent by the server");
	}

	public const int OP_CODE = 997;
}
