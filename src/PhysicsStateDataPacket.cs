/*
 * Sends a physics snapshot nested as a child RTData under key 1, with the encoding handed to
 * RTDataPacketUtil. The child container is held by the packet and released in Cleanup.
 */
using GameSparks.RT;
using UnityEngine;

public class PhysicsStateDataPacket : RTDataPacket<PhysicsStateDataPacketParameters>
{
	public PhysicsStateDataPacket() : base(OP_CODE)
	{
	}

	protected override void Cleanup()
	{
		base.Cleanup();
		RTDataPacketUtil.Cleanup(ref this.m_PhysicsStateRTData);
	}

	protected override bool Deserialise(RTData lRTData)
	{
		this.parameters = new PhysicsStateDataPacketParameters();
		RTData lData = lRTData.GetData(1u);
		// Reads the child at key 1, the same key Serialise writes it to.
		return RTDataPacketUtil.DeserialisePhysicsState<PhysicsStateDataPacketParameters>(lData, ref this.parameters);
	}

	protected override bool Serialise(RTData lRTData)
	{
		RTDataPacketUtil.Create(ref this.m_PhysicsStateRTData);
		RTDataPacketUtil.SerialisePhysicsState<PhysicsStateDataPacketParameters>(1u, lRTData, this.parameters, this.m_PhysicsStateRTData);
		return true;
	}

	public const int OP_CODE = 210;

	/// <summary>
	/// Protected, so derived packets can reach the child container.
	/// </summary>
	protected RTData m_PhysicsStateRTData;
}
