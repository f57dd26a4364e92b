/*
 * An asset, created from the Controllers/Visualization menu, that holds the prefabs used to show
 * the ball, the pucks and the crown. GetPuck picks a puck prefab from the team colour and the
 * level.
 */
using BriviRix.Visual;
using ZenveVio;
using ZenveVio.Validation;
using UnityEngine;

namespace BriviRix.Visual
{
    [CreateAssetMenu(fileName = "VisualizationController", menuName = "Controllers/Visualization")]
    public class VisualizationController : Singleton<VisualizationController>
    {

        [Header("Ball")]
        [NotNull]
        [SerializeField]
        private Ball m_BallPrefab;

        [Header("Pucks")]
        [NotNull]
        [SerializeField]
        private Puck m_PuckBlue;

        [NotNull]
        [SerializeField]
        private Puck m_PuckRed;

        [NotNull]
        [SerializeField]
        private Puck m_PuckBlueSpecial;

        [NotNull]
        [SerializeField]
        private Puck m_PuckRedSpecial;

        [Header("Hats")]
        [NotNull]
        [SerializeField]
        private GameObject m_Crown;

        public Ball Ball
        {
            get
            {
                return m_BallPrefab;
            }
        }

        public Puck GetPuck(bool lBlue, int lLevel)
        {
            // Any level above 0 picks the special variant, and 0 or a negative level picks the
            // plain one. For example, blue at level 2 gives m_PuckBlueSpecial, and red at level 0
            // gives m_PuckRed.
            if(lBlue)
                return lLevel > 0 ? m_PuckBlueSpecial : m_PuckBlue;
            return lLevel > 0 ? m_PuckRedSpecial : m_PuckRed;
        }

        public GameObject Crown
        {
            get
            {
                return m_Crown;
            }
        }

    }
}
