using UnityEngine;

public class TankProjectile : MonoBehaviour
{
	public float Speed;
	public float Lifetime;

	// Use this for initialization
	void Start ()
	{
		// The object is removed after Lifetime seconds, and DestroySelf is found by name.
		Invoke ("DestroySelf", Lifetime);
	}
	
	void DestroySelf()
	{
		Destroy (gameObject);
	}

	// Update is called once per frame
	void Update ()
	{
		transform.position += transform.forward * Speed * Time.deltaTime;
	}
}
