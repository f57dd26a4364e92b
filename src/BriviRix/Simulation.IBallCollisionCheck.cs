using BriviRix.Physics2D;

namespace BriviRix
{
    ///
    /// Contains the details of the match simulation, specifically the respective physical properties of all
    /// footballers and the ball, and more importantly the contact events for when pucks collider into
    /// eachother.
    ///
    public partial class Simulation
    {
        /// <summary>
        /// Each check is one state that takes a body touching the ball and returns the next state,
        /// or null to stop checking.
        /// </summary>
        private interface IBallCollisionCheck
        {
            IBallCollisionCheck Check(PhysicsBody lOtherBody);
        }
    }
}
