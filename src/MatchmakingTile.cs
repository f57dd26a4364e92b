/*
 * Shows one player in a matchmaking view through a name label, a picture, a team name and a team
 * badge. The setters each skip a reference left unassigned in the inspector, and Alpha fades the
 * whole tile through its widget.
 */
using UnityEngine;

public class MatchmakingTile : MonoBehaviour {
    [SerializeField] private UILabel m_Label;
    [SerializeField] private UITexture m_DisplayPicture;
    [SerializeField] private UILabel m_TeamLabel;
    [SerializeField] private UIBadgeDisplay m_TeamBadge;

    private UIWidget m_Widget;

    /// <summary>
    /// Finds and caches the UIWidget on the same GameObject the first time it is read or written,
    /// so it assumes such a widget exists there.
    /// </summary>
    public float Alpha
    {
        get
        {
            if (m_Widget == null)
            {
                m_Widget = GetComponent<UIWidget>();
            }
            return m_Widget.alpha;
        }
        set
        {
            if (m_Widget == null)
            {
                m_Widget = GetComponent<UIWidget>();
            }
            m_Widget.alpha = value;
        }
    }

    /// <summary>
    /// Unlike the setters, these getters read the references without a null check, so they need
    /// them assigned.
    /// </summary>
    public Texture DisplayPictureAsTexture
    {
        get { return m_DisplayPicture.mainTexture; }
    }

    public string PlayerName
    {
        get { return m_Label.text; }
    }

    public void SetDisplayPicture(Texture2D lTexture)
    {
        if (m_DisplayPicture != null)
        {
            m_DisplayPicture.mainTexture = lTexture;
        }
    }

    /// <summary>
    /// The name is passed through ProfilePicHandler.NameConverter first, so PlayerName returns the
    /// converted text rather than the raw input.
    /// </summary>
    public void SetPlayerNameLabel(string lValue)
    {
        if (m_Label != null)
        {
            m_Label.text = ProfilePicHandler.NameConverter(lValue);
        }
    }

    public void SetTeamNameLabel(string lName)
    {
        if (m_TeamLabel != null)
        {
            m_TeamLabel.text = lName;
        }
    }

    public void SetBadge(int lClub, string lKit)
    {
        if (m_TeamBadge != null)
        {
            m_TeamBadge.SetBadge(lClub, lKit);
        }
    }
}
