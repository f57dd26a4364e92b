using UnityEngine;
using UnityEngine.Animations;

namespace BriviRix.Animation
{
    /// <summary>
    /// Fires m_FieldName after a random number of state exits, drawing a new count after each
    /// firing.
    /// </summary>
    public class ActionOnExit : StateMachineBehaviour
    {
        [SerializeField]
        private string m_FieldName = default;

        [Tooltip("Inclusive")]
        [SerializeField]
        private int m_MinExits = default;

        [Tooltip("Exclusive")]
        [SerializeField]
        private int m_MaxExits = default;

        /// <summary>
        /// -1 means no count has been drawn yet.
        /// </summary>
        private int m_Exits = -1;

        /// <summary>
        /// Random.Range for ints excludes the max; example, min 2 and max 5 draws 2 to 4, so the
        /// trigger fires on the 3rd to 5th exit.
        /// </summary>
        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            // If exits isn't assigned then we calculate it here, this allows us to randomise each time
            if (m_Exits == -1)
                m_Exits = Random.Range(m_MinExits, m_MaxExits);

            // While exits remain, count down and do nothing
            if (m_Exits > 0)
                m_Exits--;
            else
            {
                // Reset m_Exits so it gets reassigned next time
                m_Exits = -1;

                // The trigger goes through the controller playable passed in, not through the
                // Animator.
                controller.SetTrigger(m_FieldName);
            }
        }
    }
}
