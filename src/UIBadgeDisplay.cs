/*
 * Spawns a badge prefab as a child on whichever setup path runs first and forwards SetBadge to its
 * UIBadgeControl. Until that succeeds, SetBadge does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;

public class UIBadgeDisplay : UIComponent
{
    [SerializeField] private GameObject m_BadgePrefab;
    [SerializeField] private bool m_EventHook = true;
    [SerializeField] private int m_PanelDepth = 15;

    private bool m_IsSetup = false;

    private UIBadgeControl m_BadgeControl;

    protected override void OnSetup(UIScreen lUIScreen)
    {
        base.OnSetup(lUIScreen);
        TrySetup();
    }

    protected override void OnSetup(SwipePanelBase lSwipePanel)
    {
        base.OnSetup(lSwipePanel);
        TrySetup();
    }

    protected override void OnSetup(FFPooledWindowManager lWindowManager)
    {
        base.OnSetup(lWindowManager);
        TrySetup();
    }

    public void TrySetup()
    {
        // m_IsSetup is set even when AddChild returns null, so a failed spawn is not retried.
        if(m_IsSetup == false && m_BadgePrefab != null)
        {
            GameObject lBadge = NGUITools.AddChild(this.gameObject, m_BadgePrefab, -1);
            if(lBadge != null)
            {
                m_BadgeControl = lBadge.GetComponent<UIBadgeControl>();
                // m_EventHook decides whether the badge follows active-club changes itself, and
                // m_PanelDepth becomes its base sprite depth.
                m_BadgeControl.SetUp(m_EventHook, m_PanelDepth);
            }

            m_IsSetup = true;
        }
    }

    public void SetBadge(int lClub, string lKit)
    {
        if(m_BadgeControl != null)
        {
            m_BadgeControl.SetBadge(lClub, lKit);
        }
    }

    public static string GetBadgeAssetName(string lClubName)
    {
        return string.Format("Logo_{0}", lClubName);
    }
}
