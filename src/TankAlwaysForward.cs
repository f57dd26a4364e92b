/*
 * Each physics step, moves the object forward by Speed and scrolls the trail material's texture
 * horizontally by TrailSpeed, neither scaled by time.
 */
using UnityEngine;

public class TankAlwaysForward : MonoBehaviour
{
	public Material TrailMaterial;
	public float Speed;
	public float TrailSpeed;

	// Update is called once per frame
	void FixedUpdate ()
	{
		transform.position += transform.forward * Speed;
		TrailMaterial.mainTextureOffset = new Vector2 (TrailMaterial.mainTextureOffset.x+TrailSpeed, TrailMaterial.mainTextureOffset.y);
	}
}
