/// <summary>
/// Carries the ID of the player that PlayerDisconnectedDataPacket reports.
/// </summary>
public class PlayerDisconnectDataPacketParameters : IRTDataParameters
{
	public PlayerDisconnectDataPacketParameters()
	{
	}

	public string playerId;
}
