/// <summary>
/// Packet carrying only clientID under key 1. Setup ignores its argument, so clientID must be
/// assigned directly before sending.
/// </summary>
public sealed class QuitGamePacket : RTDataPacket
{
	public QuitGamePacket() : base(OP_CODE)
	{
	}

	public override void Setup(IRTDataParameters lSetupParameter)
	{
	}

	protected override bool Deserialise(global::GameSparks.RT.RTData lRTData)
	{
		return RTDataPacketUtil.GetString(1u, lRTData, ref this.clientID);
	}

	protected override bool Serialise(global::GameSparks.RT.RTData lRTData)
	{
		lRTData.SetString(1u, this.clientID);
		return true;
	}

	public const int OP_CODE = 202;

	public string clientID;
}
