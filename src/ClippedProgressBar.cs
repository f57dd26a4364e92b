using UnityEngine;

/// <summary>
/// A bar shown by clipping: the panel's clip region is cut to value times the full width, from the
/// left.
/// </summary>
public class ClippedProgressBar : MonoBehaviour
{
	[SerializeField]
	private UIPanel m_ClipPanel;

	[SerializeField]
	private float m_FullWidth = 100f;

	private float m_Value = 1f;

	public float value
	{
		get { return m_Value; }
		set
		{
			m_Value = Mathf.Clamp01(value);

			if (m_ClipPanel != null)
			{
				float lWidth = m_FullWidth * m_Value;
				m_ClipPanel.SetRect((lWidth - m_FullWidth) * 0.5f, m_ClipPanel.baseClipRegion.y, lWidth, m_ClipPanel.baseClipRegion.w);
			}
		}
	}
}
