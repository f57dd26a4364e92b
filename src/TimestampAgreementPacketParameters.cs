/// <summary>
/// Holds a timestamp and a flag saying whether one is requested.
/// </summary>
public sealed class TimestampAgreementPacketParameters : IRTDataParameters
{
	public TimestampAgreementPacketParameters()
	{
	}

	public bool requestTimestamp;

	public long timestamp;
}
