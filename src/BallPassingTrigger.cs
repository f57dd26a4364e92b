using UnityEngine;
using BriviRix;
using BriviRix.Controls;
using BrivaRo;
using BriviRix.Visual;


/// <summary>
/// Ball passing trigger. 
/// Responsible for calling Reaction methods on the PuckAnimation component that is assigned.
/// Attach this to an empty parent following the puck with aOffset(h,v) that defines the trigger reaction field
/// </summary>
/// <remarks>
/// </remarks>
public class BallPassingTrigger : MonoBehaviour
{

    /// <summary>
    /// Balls moving slower than this magnitude do not trigger a reaction.
    /// </summary>
    private const float BALLSPEED_THRESHOLD = 0.02f;

    /// <summary>
    /// The Left, Center and Right values are cast to int for the reaction calls; None turns
    /// reactions off for this trigger.
    /// </summary>
    public enum eReactionDirection : int
    {
        None = -100,
        Left = -1,
        Center = 0,
        Right = 1,
    }

    [Header("- General -")]

    [SerializeField]
    private PuckAnimation m_PuckAnimation;

    /// <summary>
    /// Defines whether the puck reaction should trigger on enter/exit - and if so which direction.
    /// </summary>
    [SerializeField]
    private eReactionDirection m_ReactionDirection;



    /// <summary>
    /// Attempts to trigger 
    /// </summary>
    private void OnTriggerEnter(Collider lOther)
    {
        //Check if the trigger is attached to an animation puck
        //Do not bother with puck trigger if playing reaction
        if (lOther != null && m_PuckAnimation != null && !m_PuckAnimation.IsPlayingReaction && !m_PuckAnimation.IsActivePuck && !m_PuckAnimation.PuckLerping)
        {
            // A collider without a Ball in its parents gives null here.
            Ball lBall = lOther.gameObject.GetComponentInParent<Ball>();
            //Set reaction based on which goalie - we assume that the trigger is attached to the following goalie, giving the correct reaction
            float lBallVelocity = lBall != null ? lBall.Velocity.magnitude : 0f;

            if (m_ReactionDirection != eReactionDirection.None && lBallVelocity  >= BALLSPEED_THRESHOLD)
            {
                // A goalkeeper inside its own goal area makes a save reaction; every other case,
                // the goalkeeper outside its area included, makes a pass reaction.
                if (m_PuckAnimation.IsGoalKeeper && m_PuckAnimation.IsInOwnGoalArea)
                {
                    //GK Save
                    m_PuckAnimation.SetGkReaction((int)m_ReactionDirection);
                }
                else
                {
                    //DEFAULT PASS
                    m_PuckAnimation.SetPassingReaction((int)m_ReactionDirection);
                }
            }
        }
    }


}//class
