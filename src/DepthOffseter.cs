using UnityEngine;

/// <summary>
/// Makes the widget and panel on this Gameobject follow the depth of its
/// pooled window, plus an offset
/// </summary>
public class DepthOffseter : MonoBehaviour
{
	[SerializeField]
	int m_Offset = 0;
	[SerializeField]
	UIWidget m_Widget;
	[SerializeField]
	UIPanel m_Panel;

	public DepthOffseter(){}


	/// <summary>
	/// Widget and panel each get the window depth plus the same offset; e.g. depth 10 with offset 2
	/// gives 12. A missing reference is skipped.
	/// </summary>
	void WindowUpdated( FFPooledWindow lWindow )
	{
		if( m_Widget != null )
		{
			m_Widget.depth = lWindow.Depth + m_Offset;
		}
		if( m_Panel != null )
		{
			m_Panel.depth = lWindow.Depth + m_Offset;
		}
	}
}
