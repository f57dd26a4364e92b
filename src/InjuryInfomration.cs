/*
 * Fills an injury panel for a card. It spawns the player card prefab under the anchor and
 * initialises its UIPlayerCardClean if one is found. It then sets the localised injury type and
 * the formatted time remaining.
 */
using UnityEngine;

public class InjuryInfomration : MonoBehaviour
{

    [SerializeField]
    private GameObject m_PlayerCardPrefab;
    [SerializeField]
    private Transform m_PlayerCardAnchor;

    [SerializeField]
    private UILabel m_TimeLabel;
    [SerializeField]
    private UILabel m_InjuryLabel;


    public void Init(Card lCard)
    {
        GameObject lPlayerCardInstance = Instantiate<GameObject>(m_PlayerCardPrefab);
        lPlayerCardInstance.transform.ObjectAttach(m_PlayerCardAnchor);

        // The component is searched for through the children, so it may sit anywhere in the
        // prefab; without one, the spawned card is left uninitialised.
        UIPlayerCardClean lCleanCard = lPlayerCardInstance.GetComponentInChildren<UIPlayerCardClean>();
        if (lCleanCard != null)
        {
            lCleanCard.Init(lCard);
        }

        m_InjuryLabel.text = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(lCard.Injury.Type);
        m_TimeLabel.text = UI.GetPrettyTimeString(lCard.Injury.TimeLeft);
    }
}
