/*
 * Holds the puck, team, force vector and force percentage carried by ForceControlDataPacket, and
 * converts the force between Vector3 and RTVector.
 */
using UnityEngine;

public sealed class ForceControlDataPacketParameters : IRTDataParameters
{
	public ForceControlDataPacketParameters()
	{
	}

	public void SetForce(Vector3 lForce)
	{
		this.force.x = new float?(lForce.x);
		this.force.y = new float?(lForce.y);
		this.force.z = new float?(lForce.z);
	}

	public Vector3 GetForce()
	{
		// Any null component reads as 0.
		float x = this.force.x != null ? this.force.x.Value : 0f;
		float y = this.force.y != null ? this.force.y.Value : 0f;
		float z = (this.force.z == null) ? 0f : this.force.z.Value;
		return new Vector3(x, y, z);
	}

	public int puckIndex;

	public int teamIndex;

	public global::GameSparks.RT.RTVector force;

	public float forcePercentage;
}
