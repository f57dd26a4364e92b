/*
 * Relays GameController's pre-restart event as an OnPreRestart message to this object and its
 * children.
 */
using UnityEngine;

public class RestartBroadcaster : MonoBehaviour
{
	void Awake()
	{
		GameController.OnPreRestart -= BroadcastRestart;
		GameController.OnPreRestart += BroadcastRestart;
	}

	void BroadcastRestart()
	{
		BroadcastMessage( "OnPreRestart", SendMessageOptions.DontRequireReceiver );
	}
}
