/*
 * Shows one badge slot as either a club logo or a kit icon, activating one of two child objects
 * and hiding the other. SetUp must run first: it stores the sprite depth, hides both badges and
 * can subscribe to active-club changes. Those changes then call SetBadge, and OnDestroy
 * unsubscribes only when SetUp did subscribe.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;

public class UIBadgeControl : MonoBehaviour
{


    [SerializeField] private GameObject m_Team_Badge;
    [SerializeField] private UISprite m_Team_Sprite;

    [SerializeField] private GameObject m_Country_Badge;
    [SerializeField] private UISprite m_Country_Sprite;
    [SerializeField] private UISprite m_CountryBackground_Sprite;

    private bool m_IsSetup;
    private int m_Depth;
    private bool m_EventSet;

    public void SetUp(bool lSetEvent, int lDepth)
    {
        // Only the first SetUp call has effect, so the event is added at most once and the depth
        // stays as first given.
        if(m_IsSetup == false)
        {
            m_Depth = lDepth;

            m_Country_Badge.SetActive(false);
            m_Team_Badge.SetActive(false);

            if(lSetEvent)
            {
                InventoryEvents.Instance.OnActiveClubChange += Event_OnActiveClubChange;
                m_EventSet = true;
            }

            m_IsSetup = true;
        }
    }

    private void OnDestroy()
    {
        if(m_EventSet)
        {
            InventoryEvents.Instance.OnActiveClubChange -= Event_OnActiveClubChange;
            m_EventSet = false;
        }
    }

    private void Event_OnActiveClubChange(ActiveTeamData lActiveTeamData)
    {
        SetBadge(lActiveTeamData.ClubDataID, lActiveTeamData.CurrentKitSelection);
    }

    public void SetBadge(int lClub, string lKit)
    {
        if(string.IsNullOrEmpty(lKit))
        {
            lKit = string.Empty;
        }
        else
        {
            // Removing "Home" and "Away" lets both kit variants share one icon name, e.g.
            // "RedHome" becomes "Red".
            lKit = lKit.Replace("Home", string.Empty).Replace("Away", string.Empty);
        }

        // Club 1 uses the kit icon only if a kit name remains after stripping; a kit of just
        // "Home" becomes empty and falls through to the club lookup.
        if(lClub == 1 && !string.IsNullOrEmpty(lKit))
        {
            m_Team_Badge.SetActive(false);

            if(m_CountryBackground_Sprite != null)
            {
                m_CountryBackground_Sprite.depth = m_Depth;
            }

            // One above the background depth, so the kit icon draws on top of it.
            m_Country_Sprite.depth = m_Depth + 1;
            m_Country_Sprite.spriteName = "icon_kit_" + lKit;
            m_Country_Badge.SetActive(true);
        }
        else
        {
            ClubData lClubData = BigDataUtils.RetrieveClubData(lClub);
            // When no club data is found, neither badge is touched and the previous display stays.
            if (lClubData != null)
            {
                m_Country_Badge.SetActive(false);

                m_Team_Sprite.depth = m_Depth;
                m_Team_Sprite.spriteName = GetBadgeAssetName(lClubData.LogoName);
                m_Team_Badge.SetActive(true);
            }
        }
    }

    public static string GetBadgeAssetName(string lClubName)
    {
        return string.Format("Logo_{0}", lClubName);
    }
}
