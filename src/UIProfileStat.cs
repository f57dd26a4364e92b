/*
 * Fills a title and a value label and gives both the same colour.
 */
using UnityEngine;


public class UIProfileStat : MonoBehaviour {
	#region MEMBERS
	[SerializeField]
	private UILabel m_Title;
	[SerializeField]
	private UILabel m_Stat;
	#endregion

	#region FUNCTIONS
	public void Init( string lTitle, string lValue, Color lColor ) {
		m_Title.text = lTitle;
		m_Stat.text = lValue;
		m_Stat.color = m_Title.color = lColor;
	}
	#endregion
}
