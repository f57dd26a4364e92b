/*
 * Models one recovery seat: a fixed position and radius from the physics data, plus at most one
 * puck being moved onto it. SetPuck records the puck's start position. Each Step then adds to a
 * fraction and places the puck at the linear blend between that start and the seat. When the
 * fraction reaches one, the puck is snapped onto the seat and the seat frees itself. Clone copies
 * the seat together with any assignment in progress.
 */
using BriviRix.Physics2D;
using BriviRix.FixedMath;
using System;

namespace BriviRix
{
    ///
    /// Contains the details of the match simulation, specifically the respective physical properties of all
    /// footballers and the ball, and for tracking the recovery "seat" for each puck after interaction.
    ///
    public partial class Simulation
    {
        private class PuckRecovery : ICloneable
        {
            public readonly FpVector2 m_Position;
            public readonly FpValue m_Radius;

            private SimulationPuck m_AssignedPuck;

            private FpVector2 m_PuckStartingPosition;
            /// <summary>
            /// Progress from the start (zero) to the seat (one); the caller scales elapsed time so
            /// that it sums to one over the recovery duration.
            /// </summary>
            private FpValue m_RecoveryFraction;

            public PuckRecovery(PhysicsData.Circle lCircle)
            : this(new FpVector2(lCircle.X, lCircle.Y), lCircle.Radius)
            {
            }

            PuckRecovery(FpVector2 lPosition, FpValue lRadius)
            {
                m_Position = lPosition;
                m_Radius = lRadius;

                m_AssignedPuck = null;

                m_PuckStartingPosition = FpVector2.zero;
                m_RecoveryFraction = FpValue.zero;
            }

            public void SetPuck(SimulationPuck lPuck)
            {
                m_AssignedPuck = lPuck;

                // Passing null only detaches the puck; the start position and fraction keep their
                // old values until the next assignment resets them.
                if (lPuck == null)
                {
                    return;
                }

                m_PuckStartingPosition = lPuck.Position;
                m_RecoveryFraction = FpValue.zero;
            }

            public bool Step(FpValue lElapsedTime)
            {
                if (m_AssignedPuck == null)
                {
                    return false;
                }

                // Example: with an increment of 1/48 per tick the fraction is 0.5 after 24 ticks,
                // which places the puck halfway from its start to the seat.
                m_RecoveryFraction += lElapsedTime;

                // True means the puck is still moving. The tick that reaches or passes one snaps
                // the puck, clears the seat and returns false, so false means either idle or just
                // finished.
                if (m_RecoveryFraction < FpValue.one)
                {
                    m_AssignedPuck.Position = FpVector2.Lerp(m_PuckStartingPosition, m_Position, m_RecoveryFraction);

                    return true;
                }
                else
                {
                    m_AssignedPuck.Position = m_Position;

                    m_AssignedPuck = null;
                    m_PuckStartingPosition = FpVector2.zero;
                    m_RecoveryFraction = FpValue.zero;
                }

                return false;
            }

            public bool HasPuck => m_AssignedPuck != null;

            object ICloneable.Clone() => Clone();

            public PuckRecovery Clone() => new PuckRecovery(m_Position, m_Radius)
            {
                m_AssignedPuck = m_AssignedPuck,
                m_PuckStartingPosition = m_PuckStartingPosition,
                m_RecoveryFraction = m_RecoveryFraction
            };
        }
    }
}
