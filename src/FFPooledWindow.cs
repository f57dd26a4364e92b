using UnityEngine;

/// <summary>
/// A window opened and closed through its FFPooledWindowMarker. A refresh hands its depth to the
/// DepthOffseters on it and below.
/// </summary>
public class FFPooledWindow : MonoBehaviour
{
	[SerializeField]
	private int m_Depth;

	public int Depth { get { return m_Depth; } }

	public void Refresh()
	{
		BroadcastMessage("WindowUpdated", this, SendMessageOptions.DontRequireReceiver);
	}
}
