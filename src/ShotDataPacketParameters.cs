/// <summary>
/// Extends the physics-state parameters with the shot's raw force components, puck, team, shot type
/// and received nudges.
/// </summary>
public sealed class ShotDataPacketParameters : PhysicsStateDataPacketParameters
{
	public ShotDataPacketParameters()
	{
	}

	public long X_ForceRawValue;

	public long Z_ForceRawValue;

	public int puckIndex;

	public int teamIndex;

	public BallControlShotType ballControlShotType = default(BallControlShotType);

	public MultipleNudgeDataPacketParameters receivedNudges = new MultipleNudgeDataPacketParameters();
}
