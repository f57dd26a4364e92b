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
        /// The first stage of a turn. The first active puck to touch the ball boosts its velocity
        /// and becomes the kicker for pass tracking.
        /// </summary>
        private struct KickCheck : IBallCollisionCheck
        {
            Simulation m_Simulation;

            public KickCheck(Simulation lSimulation)
            {
                m_Simulation = lSimulation;
            }

            public IBallCollisionCheck Check(PhysicsBody lOtherBody)
            {
                SimulationPuck otherPuck = m_Simulation.GetPuckFromPhysics(lOtherBody as PhysicsPuck);

                // Pucks in any state other than Active cannot count as the kick.
                if (otherPuck != null && otherPuck.Physics.State == PhysicsPuck.PuckState.Active)
                {
                    m_Simulation.m_Ball.Physics.Velocity *= m_Simulation.m_PhysicsData.PuckBoostFactor;

                    return new PassInterceptionCheck(m_Simulation, otherPuck);
                }

                return this;
            }
        }
    }
}
