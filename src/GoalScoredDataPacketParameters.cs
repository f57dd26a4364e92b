/// <summary>
/// Score update fields that GoalScoredDataPacket writes under keys 1 to 3.
/// </summary>
public class GoalScoredDataPacketParameters : IRTDataParameters
{
	public GoalScoredDataPacketParameters()
	{
	}

	public long timestamp;

	public int myScore;

	public int opponentScore;
}
