/// <summary>
/// Wraps one NudgeData reference, which is null until assigned.
/// </summary>
public class SingleNudgeDataPacketParameters : IRTDataParameters
{
	public SingleNudgeDataPacketParameters()
	{
	}

	public NudgeData nudgeData;
}
