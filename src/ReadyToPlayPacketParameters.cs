/// <summary>
/// Pairs a timestamp with a client ID, which only the timestamp constructor sets from
/// AnonymousIdentifierManager.
/// </summary>
public sealed class ReadyToPlayPacketParameters : IRTDataParameters
{
	public ReadyToPlayPacketParameters()
	{
	}

	public ReadyToPlayPacketParameters(long lTimestamp)
	{
		this.clientID = EvneDor.AnonymousIdentifierManager.AnonymousIdentifier;
		this.timestamp = lTimestamp;
	}

	public string clientID;

	public long timestamp;
}
