/*
 * Space fires one projectile from the nozzle's position and rotation and plays the firing
 * animation; no new shot fires while that animation is playing.
 */
using UnityEngine;

public class TankWeaponController : MonoBehaviour
{
	public TankProjectile ProjectilePrefab;
	public Transform Nozzle;

	Animation _animation;
	
	void Awake()
	{
		_animation = GetComponent<Animation> ();
	}

	// Update is called once per frame
	void Update ()
	{
		if (!_animation.isPlaying && Input.GetKeyDown (KeyCode.Space))
		{
			_animation.Play ();
			Instantiate (ProjectilePrefab, Nozzle.position, Nozzle.rotation);
		}
	}
}
