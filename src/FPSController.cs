/*
 * Each frame, holding W sets the camera's Running flag and moves the object forward at moveSpeed
 * units per second, and holding Space sets the weapon's Fire flag.
 */
using UnityEngine;

public class FPSController : MonoBehaviour
{
	public Animator CamAnimator;
	public Animator WeaponAnimator;
	public float moveSpeed;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void Update ()
	{

		CamAnimator.SetBool ("Running", Input.GetKey (KeyCode.W));
		WeaponAnimator.SetBool ("Fire", Input.GetKey (KeyCode.Space));

		if (Input.GetKey (KeyCode.W))
		{
			transform.position += transform.forward * moveSpeed * Time.deltaTime;
		}
	
	}
}
