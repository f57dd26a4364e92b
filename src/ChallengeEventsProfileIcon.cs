/*
 * Shows an event-level icon by instantiating a prefab under this object, and reacts only to
 * updates whose opponent flag matches its own. It keeps one instance, which it replaces when the
 * prefab name changes and removes when given null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChallengeEventsProfileIcon : MonoBehaviour, IEventSystemHandler 
{
	[SerializeField]
	private bool m_Opponent;

    [SerializeField]
    private int m_Depth;

    GameObject m_ProfileIcon;

	string m_ProfileIconName;

    public void OnChallengeEventsUpdateUI(UnityEngine.GameObject lPrefab, bool lOpponent)
    {
        if (lOpponent == m_Opponent)
        {
            if (lPrefab == null || m_ProfileIconName != lPrefab.name)
            {
                if (m_ProfileIcon != null)
                {
                    Destroy(m_ProfileIcon);
                    m_ProfileIcon = null;
                    m_ProfileIconName = string.Empty;
                }
            }
            else
            {
                // The same prefab name keeps the existing instance, so nothing is recreated.
                lPrefab = null;
            }

            if (lPrefab != null)
            {
                m_ProfileIconName = lPrefab.name;
                m_ProfileIcon = NGUITools.AddChild(gameObject, lPrefab);

                UIWidget[] widgets = m_ProfileIcon.GetComponentsInChildren<UIWidget>();
                for (int i = 0; i < widgets.Length; ++i)
                {
                    // Offsets every widget's depth so the icon draws at the configured layer above
                    // this panel.
                    widgets[i].depth += m_Depth;
                }
            }        
		}

    }

}
