/*
 * Each frame, sets the constant force of every SmokePlume on this object to its forward axis
 * scaled by speed.
 */
using UnityEngine;

using PigeonCoopToolkit.Effects.Trails;

public class ConstForce : MonoBehaviour
{
	public float speed;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		foreach (SmokePlume lDust in GetComponents<SmokePlume> ())
		{
			lDust.ConstantForce = transform.forward * speed;
		}
	}
}
