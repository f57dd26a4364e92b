/*
 * Fills a challenge event's rules popup with win, loss and rule subtitles, then shows it. Each
 * subtitle is looked up in localisation by a prefix plus the event's RuleName. Null data leaves
 * the popup hidden, and any label left unassigned is skipped.
 */
using UnityEngine;

public class ChallengeEventsRulesPopup : UIPopup
{
    [SerializeField] private UILabel m_Label_WinSub = null;
    [SerializeField] private UILabel m_Label_LossSub = null;
    [SerializeField] private UILabel m_Label_RuleSub = null;

    private const string WIN_SUB = "EventWinSubtitle_";
    private const string LOSS_SUB = "EventLossSubtitle_";
    private const string RULE_SUB = "EventRulesSubtitle_";
    private const string SINGLE_SUB = "_Single";

	protected override string	m_ScreenName { get { return "ChallengeEventlRulesInner"; } }


    //---------------------------------------------------
    //---------------------------------------------------
    public void ShowMenu( ChallengeEventsData lChallengeEventsData )
    {
        if ( lChallengeEventsData != null)
        {
            string key = string.Empty;

            if (m_Label_WinSub != null)
            {
                key = WIN_SUB + lChallengeEventsData.RuleName;

                // A point goal of exactly one selects the singular key, WIN_SUB + RuleName +
                // "_Single". The goal number then fills {0} of the localised text.
                if( lChallengeEventsData.GetPointGoal == 1 )
                    key += SINGLE_SUB;

                key = LocalisationManager.Instance.GetLocalisation(key);

                m_Label_WinSub.text = string.Format(key, lChallengeEventsData.GetPointGoal);
            }

            if (m_Label_LossSub != null)
            {
                key = LOSS_SUB + lChallengeEventsData.RuleName;

                // The same singular rule applies when the event allows exactly one life.
                if (lChallengeEventsData.GetMaxLives == 1)
                    key += SINGLE_SUB;

                key = LocalisationManager.Instance.GetLocalisation(key);

                m_Label_LossSub.text = string.Format(key, lChallengeEventsData.GetMaxLives);
            }

            if (m_Label_RuleSub != null)
            {
                key = RULE_SUB + lChallengeEventsData.RuleName;
                key = LocalisationManager.Instance.GetLocalisation(key);

                // The rules text carries no count, so it is used without formatting.
                m_Label_RuleSub.text = key;

            }
            ShowMenu();

        }
    }
}
