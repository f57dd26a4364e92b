/*
 * Contract for a visual element that can be shown, positioned and given a force.
 */
using UnityEngine;

public interface IForceDisplayElement
{
	void SetVisible (bool lVisible);

	void SetForce (Vector3 lDirection, float lValue, Puck lPuck = null);

	void SetPosition (Vector3 lPosition);
}
