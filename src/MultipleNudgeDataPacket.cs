/*
 * Sends a batch of nudges. The encoding is handed to RTDataPacketUtil, and the packet keeps one
 * RTData array that Serialise fills.
 */
using GameSparks.RT;

public class MultipleNudgeDataPacket : RTDataPacket<MultipleNudgeDataPacketParameters>
{
	public MultipleNudgeDataPacket() : base(OP_CODE)
	{
	}

	protected override void Cleanup()
	{
		base.Cleanup();
		// Releases the nudge array after the base cleanup has run.
		RTDataPacketUtil.Cleanup(ref this.m_NudgesRTDataArray);
	}

	protected override bool Deserialise(RTData lRTData)
	{
		this.parameters = new MultipleNudgeDataPacketParameters();
		return RTDataPacketUtil.DeserialiseMultipleNudgeData(lRTData, ref this.parameters);
	}

	protected override bool Serialise(RTData lRTData)
	{
		return RTDataPacketUtil.SerialiseMultipleNudgeData(lRTData, this.parameters, ref this.m_NudgesRTDataArray);
	}

	public const int OP_CODE = 209;

	private RTData[] m_NudgesRTDataArray;
}
