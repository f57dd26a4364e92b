using UnityEngine;

public class AlwaysForward : MonoBehaviour
{
	public float Speed;
	public float yRotation;

	// Update is called once per frame
	void Update ()
	{
		// It moves and turns a fixed amount per frame, so speed depends on the frame rate.
		transform.position += transform.forward * Speed;
		transform.Rotate (Vector3.up, yRotation);
	}
}
