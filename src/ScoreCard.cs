/*
 * Shows an integer score in a label: setting Score or calling either OnScoreChanged overload
 * stores the value and rewrites the label text, but the team overload ignores updates from teams
 * whose controlling player type differs from this card's.
 */
using UnityEngine;

public class ScoreCard : UIComponent {

    [SerializeField]
    private UILabel m_Label;

    [SerializeField]
    private TeamController.eControllingPlayerType m_PlayerControllingTeamType;

    // variables
    private int m_Score;

    // accessors
    public int Score { get{return m_Score;} set{m_Score = value; m_Label.text = m_Score.ToString();}  }

    protected override void OnSetup(UIScreen lUIScreen) {
        base.OnSetup(lUIScreen);

    }

    public void OnScoreChanged(TeamController lTeamController, int lScore) {
        if(m_PlayerControllingTeamType == lTeamController.ControllingPlayerType) {
            m_Score = lScore;
            m_Label.text = m_Score.ToString();
        }
    }

    public void OnScoreChanged(int lScore) {
        m_Score = lScore;
        m_Label.text = m_Score.ToString();
    }
}
