/*
 * Holds the animation state that AnimationDataPacket sends: an animation name, player and team
 * numbers, an optional bool or float argument flagged by boolSet or floatSet, and a facing
 * direction kept as an RTVector. Each Set overload overwrites only the fields it assigns.
 */
using UnityEngine;

public sealed class AnimationDataPacketParameters : IRTDataParameters
{
	public AnimationDataPacketParameters()
	{
		this.animationString = string.Empty;
		// -1 marks the player and team as not yet assigned.
		this.playerNumber = -1;
		this.teamNumber = -1;
		this.boolSet = false;
		this.boolParameter = false;
		this.SetDirection(Vector3.zero);
		this.floatParameter = 0f;
		this.floatSet = false;
	}

	/// <summary>
	/// floatSet and floatParameter are left untouched, so a float flag set earlier stays set.
	/// </summary>
	public void Set(string lAnimation, int lTeam, int lPlayerNumber, bool lIsBoolSet, Vector3 lDirection, bool lBoolSetParameter = false)
	{
		this.animationString = lAnimation;
		this.playerNumber = lPlayerNumber;
		this.teamNumber = lTeam;
		this.boolSet = lIsBoolSet;
		this.boolParameter = lBoolSetParameter;
		this.SetDirection(lDirection);
	}

	/// <summary>
	/// Marks the float argument as in use and clears boolSet, but keeps boolParameter and
	/// faceDirection unchanged.
	/// </summary>
	public void Set(string lAnimation, int lTeam, int lPlayerNumber, float lFloatSetParameter)
	{
		this.animationString = lAnimation;
		this.playerNumber = lPlayerNumber;
		this.teamNumber = lTeam;
		this.boolSet = false;
		this.floatSet = true;
		this.floatParameter = lFloatSetParameter;
	}

	public void Set(int lTeam, int lPlayerNumber, Vector3 lDirection)
	{
		this.playerNumber = lPlayerNumber;
		this.teamNumber = lTeam;
		this.SetDirection(lDirection);
	}

	public void SetDirection(Vector3 lForce)
	{
		this.faceDirection.x = new float?(lForce.x);
		this.faceDirection.y = new float?(lForce.y);
		this.faceDirection.z = new float?(lForce.z);
	}

	public Vector3 GetDirection()
	{
		// A null component reads as 0, so an RTVector holding only x = 2 gives (2, 0, 0).
		float x = this.faceDirection.x != null ? this.faceDirection.x.Value : 0f;
		float y = this.faceDirection.y != null ? this.faceDirection.y.Value : 0f;
		float z = (this.faceDirection.z == null) ? 0f : this.faceDirection.z.Value;
		return new Vector3(x, y, z);
	}

	public string animationString;

	public int playerNumber;

	public int teamNumber;

	public bool boolSet;

	public bool boolParameter;

	public bool floatSet;

	public float floatParameter;

	public global::GameSparks.RT.RTVector faceDirection;
}
