/*
 * Wraps a PhysicsStateData that is allocated together with the parameters.
 */
using BriviRix.FixedMath;

public class PhysicsStateDataPacketParameters : IRTDataParameters
{
	public PhysicsStateData physicsState = new PhysicsStateData();
}
