/*
 * Second stage of the per-turn ball-contact sequence: it remembers the puck that kicked the ball
 * and treats the ball's next puck contact as a pass, an interception or nothing. Returning null
 * ends checking until ResetBallCollisionCheck installs a fresh KickCheck. Returning this keeps
 * waiting, so contacts with walls, or repeat touches by the same puck, leave the stage unchanged.
 */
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
        private struct PassInterceptionCheck : IBallCollisionCheck
        {
            Simulation m_Simulation;
            /// <summary>
            /// The puck whose contact produced this stage; later contacts are compared against its
            /// team and its id.
            /// </summary>
            SimulationPuck m_FirstPuck;

            public PassInterceptionCheck(Simulation lSimulation, SimulationPuck lFirstPuck)
            {
                m_Simulation = lSimulation;
                m_FirstPuck = lFirstPuck;
            }

            public IBallCollisionCheck Check(PhysicsBody lOtherBody)
            {
                SimulationPuck otherPuck = m_Simulation.GetPuckFromPhysics(lOtherBody as PhysicsPuck);

                if (otherPuck != null)
                {
                    if (otherPuck.PlayerId == m_FirstPuck.PlayerId)
                    {
                        // Once AdditionalTurnCounter has reached MATCH_MAX_CHAINED_TURNS (two), a
                        // same-team contact ends checking without counting a pass.
                        if (m_Simulation.AdditionalTurnCounter >= MATCH_MAX_CHAINED_TURNS)
                        {
                            return null;
                        }

                        // Same team and a different puck is a pass; the same puck touching again
                        // falls through to return this and keeps waiting.
                        if (otherPuck.PuckId != m_FirstPuck.PuckId)
                        {
                            if (m_Simulation.Ev_PuckPass != null)
                            {
                                m_Simulation.Ev_PuckPass(m_FirstPuck.PuckId, otherPuck.PuckId);
                                m_Simulation.AdditionalTurnCounter += 1;
                            }

                            m_Simulation.m_Ball.DragFactor = m_Simulation.m_PhysicsData.BallPassDrag;

                            otherPuck.Physics.DragFactor = m_Simulation.m_PhysicsData.PuckPassDrag;

                            m_Simulation.m_Ball.TriggerPass();
                            otherPuck.TriggerPass();

                            return null;
                        }
                    }
                    else
                    {
                        // Contact by an opposing puck is an interception, whatever the count of
                        // chained turns.
                        m_Simulation.m_Ball.DragFactor = m_Simulation.m_PhysicsData.BallInterceptionDrag;

                        m_Simulation.m_Ball.TriggerIntercept();

                        otherPuck.Physics.DragFactor = m_Simulation.m_PhysicsData.PuckInterceptionDrag;

                        otherPuck.TriggerIntercept();

                        return null;
                    }
                }

                return this;
            }
        }
    }
}
