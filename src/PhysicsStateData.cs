/*
 * Fixed-point snapshot of the ball's position and rotation, plus five position and rotation slots
 * for each team.
 */
using BriviRix.FixedMath;

public class PhysicsStateData
{
	public PhysicsStateData()
	{
	}

	public FpVector2 positionBall;

	public FpValue rotationBall;

	public FpVector2[] positionsTeamA = new FpVector2[5];

	public FpVector2[] positionsTeamB = new FpVector2[5];

	public FpValue[] rotationsTeamA = new FpValue[5];

	public FpValue[] rotationsTeamB = new FpValue[5];
}
