/*
 * Fills one league panel: a copy of the given stadium prefab is placed under the stadium parent,
 * and the league name and trophy threshold are shown. For a configured league it also builds a
 * grid of common-tier cards for the active club that unlock at that league's level. The stadium is
 * lit when the player's current league has reached this league's unlock level, and dimmed
 * otherwise. The string overload shows only a name and a lit stadium. Neither overload removes
 * objects made by an earlier call.
 */
using UnityEngine;

public class UILeagueDisplay : MonoBehaviour
{
    [Header("- Labels -")]
    [SerializeField]
    private UILabel m_LeagueNameLabel;
    [SerializeField]
    private UILabel m_TrophiesLabel;

    [Header("- Player Card -")]
    [SerializeField]
    private UIPlayerCardClean m_CardTemplate;
    [SerializeField]
    private UIGrid m_PlayerListGrid;
    [SerializeField]
    private GameObject m_UnlockedCardsHeader;

    [Header("- Miscellaneous -")]
    [SerializeField]
    private Transform m_StadiumParent;
    [SerializeField]
    private UIWidget m_GridContainer;
    [SerializeField]
    private Color m_InactiveColour;

    [SerializeField]
    private float m_CardScale = 0.7f;

    public Transform StadiumParent
    {
        get { return m_StadiumParent; }
    }

    public void Init(LeagueConfig lLc, GameObject lStadiumObject)
    {
        m_LeagueNameLabel.text = lLc.LocalisedName;
        // Clamp keeps the shown threshold from going below zero, so -5 is shown as "0+" and 300 as
        // "300+".
        m_TrophiesLabel.text = string.Format("{0}+", Mathf.Clamp((int)lLc.PromotionTrophies, 0, int.MaxValue).ToString());

        GameObject lNewStadium = GameObject.Instantiate(lStadiumObject);
        lNewStadium.SetActive(true);

        Generic.ObjectAttach(lNewStadium.transform, m_StadiumParent);

        // Set colour/darken
        if ((int)LeagueConfigUtility.GetCurrentLeague().UnlockLevel >= (int)lLc.UnlockLevel)
        {
            // The prefab's child 0 must carry a UISprite, and it needs a second child. For
            // example, a current unlock level of 3 against this league's 2 gives the lit branch.
            lNewStadium.transform.GetChild(0).GetComponent<UISprite>().color = Color.white;
            lNewStadium.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            lNewStadium.transform.GetChild(0).GetComponent<UISprite>().color = m_InactiveColour;
            lNewStadium.transform.GetChild(1).gameObject.SetActive(false);
        }

        ClubData lClub = SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.ActiveClub;
        var lCardDataStore = SingletonMonoBehaviour<BigDataController>.Instance.ItemDatabase.RetrieveDataStore<CardData>(lClub.CardDataStoreName);
        int lCount = 0;
        foreach (var lCardData in lCardDataStore)
        {
            // Only an exact match on unlock level is listed, so each card shows under a single
            // league.
            if (lCardData.Value.UnlockLevel == (int)lLc.UnlockLevel)
            {
                Card lCard = new Card(lCardData.Value.ID, lClub.ID, Card.eTier.COMMON);
                lCard.IsNew = false;

                UIPlayerCardClean lNewCard = GameObject.Instantiate(m_CardTemplate);
                lNewCard.Init(lCard);
                lNewCard.ShowStamina(false);
                lNewCard.ShowDuplicates(false);
                Generic.ObjectAttach(lNewCard.transform, m_PlayerListGrid.transform);

                lNewCard.transform.localScale = Vector3.one * m_CardScale;

                lCount++;
                // Cards above the player's current league level get a lock; cards at or below it
                // stay unlocked.
                if (lCardData.Value.UnlockLevel > (int)LeagueConfigUtility.GetCurrentLeague().UnlockLevel)
                {
                    lNewCard.ShowLocked(true, false);
                }
            }
        }

        if (m_UnlockedCardsHeader != null)
        {
            m_UnlockedCardsHeader.SetActive(!(lCount == 0));
        }

        // With no matching cards, the grid and header are hidden. Reposition lays out the newly
        // attached cards.
        m_PlayerListGrid.gameObject.SetActive(!(lCount == 0));
        m_PlayerListGrid.enabled = true;
        m_PlayerListGrid.Reposition();
    }

    /// <summary>
    /// Trophies, cards and header are hidden here, and the stadium is always lit.
    /// </summary>
    public void Init(string lLeagueName, GameObject lStadiumObject)
    {
        m_LeagueNameLabel.text = lLeagueName;
        m_TrophiesLabel.gameObject.SetActive(false);
        GameObject lNewStadium = GameObject.Instantiate(lStadiumObject);
        lNewStadium.SetActive(true);

        Generic.ObjectAttach(lNewStadium.transform, m_StadiumParent);
        
        lNewStadium.transform.GetChild(0).GetComponent<UISprite>().color = Color.white;
        lNewStadium.transform.GetChild(1).gameObject.SetActive(true);

        m_PlayerListGrid.gameObject.SetActive(false);
        if (m_UnlockedCardsHeader != null)
        {
            m_UnlockedCardsHeader.SetActive(false);
        }
    }
}
