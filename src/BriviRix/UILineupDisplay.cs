/*
 * Shows an opponent's lineup. ShowLineup restarts the tween group, lays out the formation through
 * the UIFormationDisplay on the same object, and instantiates one player card per puck under the
 * player anchors in order. The cards are removed again in OnDisable by destroying every anchor's
 * children. The opponent's matchmaking tile is filled through a controller that is created lazily
 * the first time it is needed.
 */
using System.Collections.Generic;
using UnityEngine;
using BriviRix.Visual;
using BriviRix.Teams;
using BriviRix.Multiplayer;

namespace BriviRix
{
    /// <summary>
    /// Class used for showing a full lineup.
    /// </summary>
    public class UILineupDisplay : MonoBehaviour
    {
        [SerializeField] TweenGroupController m_TweenGroupController;

        [SerializeField]
        List<Transform> m_PlayerAnchors;
        
        [SerializeField]
        private UIPlayerCardClean m_PlayerCard;

        [SerializeField]
        private float m_PlayerCardScale;

        [SerializeField]
        private MatchmakingTile m_OpponentTile;
        
        private MatchmakingTileController m_MatchmakingTileController;

        List<Card> m_OpponentDeck = new List<Card>();

        void Awake()
        {
            TryCreateMatchmakingTileController();
        }

        public void OnDisable()
        {
            for (int i = 0; i < m_PlayerAnchors.Count; ++i)
            {
                if (m_PlayerAnchors[i] != null)
                    Generic.DestroyChildren(m_PlayerAnchors[i]);
            }
        }

        public void ShowLineup(ICollection<Puck> lOpponentPucks, Formation lOpponentFormation, TeamData lOpponentData)
        {
            m_TweenGroupController.Reset(0);
            m_TweenGroupController.PlayTweenGroupForward(0, false, true);

            // Expects a UIFormationDisplay on this GameObject.
            UIFormationDisplay formation = GetComponent<UIFormationDisplay>();
            formation.SetFormation(lOpponentFormation);

            if (lOpponentPucks != null)
            {
                int count = 0;
                // Pucks fill anchors in the collection's order, so there must be at least as many
                // anchors as pucks; a null collection shows only the formation.
                foreach (Puck puck in lOpponentPucks)
                {
                    var playerCard = Instantiate<UIPlayerCardClean>(m_PlayerCard);
                    // The card takes the puck's player id, the opponent team id, and the puck's
                    // tier and level, and is marked as not new.
                    Card c = new Card(puck.TeamData.PlayerId, lOpponentData.Id, (Card.eTier)puck.CardTier);
                    c.Level = puck.CardLevel;
                    c.IsNew = false;
                    playerCard.Init(c);
                    playerCard.ShowStamina(false);
                    playerCard.ShowDuplicates(false);
                    playerCard.gameObject.SetActive(true);
                    Generic.ObjectAttach(playerCard.transform, m_PlayerAnchors[count].transform);
                    playerCard.transform.localScale = Vector3.one * m_PlayerCardScale;
                    ++count;
                }
            }

        }

        public void SetupOpponentMatchmakingTile(LobbyPlayer lOpponentPlayer)
        {
            // Creates the controller here too, so this works even if it is called before Awake has
            // run.
            TryCreateMatchmakingTileController();

            m_MatchmakingTileController.SetupPlayerDetails(null, lOpponentPlayer);
        }

        void TryCreateMatchmakingTileController()
        {
            if (m_MatchmakingTileController == null)
            {
                // Only the opponent tile is given to the controller; the first argument is null.
                m_MatchmakingTileController = new MatchmakingTileController(null, m_OpponentTile);
            }
        }
    }
}
