using BriviRix.Physics2D;

namespace BriviRix
{
    ///
    /// Contains the details of the match simulation, specifically the physics manager, the ball and the pucks
    /// making up the current physics world.
    ///
    public partial class Simulation
    {
        private class World
        {
            public PhysicsManager PhysicsManager;
            public PhysicsFootball Ball;
            public PhysicsPuck[] Pucks;

            /// <summary>
            /// The index equals PuckId, so the array order must stay stable across snapshots.
            /// </summary>
            public PhysicsPuck GetPuckById(int lPuckId)
            {
                return Pucks[lPuckId];
            }
        }
    }
}
