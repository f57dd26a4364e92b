/*
 * Wraps the ball body of whichever world the simulation currently uses, so position, rotation,
 * drag and the slowed flag are read from and written to the active PhysicsFootball rather than
 * stored here. The simulation's collision handlers and ball-contact checks call the Hit and
 * Trigger methods, which raise the matching event only when it has subscribers.
 * BeginSimulationTurn undoes the per-turn changes those handlers make.
 */
using BriviRix.FixedMath;
using BriviRix.Physics2D;
using System;
using UnityEngine;

namespace BriviRix
{
    ///
    /// Contains the details of the match simulation, specifically the respective physical properties of all
    /// footballers and the ball, and for tracking the recovery "seat" for each puck after interaction.
    ///
    public partial class Simulation
    {
        private class SimulationBall : IBall, ICloneable, IMatchElement
        {
            Simulation m_Simulation;

            public event System.Action Ev_OnHitPuck;
            public event System.Action Ev_OnHitBounds;
            public event System.Action Ev_OnTriggerGoal;
            public event System.Action Ev_OnPass;
            public event System.Action Ev_OnIntercept;

            public SimulationBall(Simulation lSimulation)
            {
                m_Simulation = lSimulation;
            }

            public void BeginSimulationTurn()
            {
                // Pass and interception checks change drag, and slow zones set Slowed, during a
                // turn; both are reset here so each turn starts from drag one and not slowed.
                DragFactor = FpValue.one;
                Slowed = false;
            }

            /// <summary>
            /// Looked up on every access, so after a snapshot restore the same wrapper talks to the
            /// override world's ball.
            /// </summary>
            public PhysicsFootball Physics => m_Simulation.GetWorld().Ball;

            public FpVector2 Position
            {
                get => Physics.Position;
                set => Physics.Position = value;
            }

            public FpValue Rotation
            {
                get => Physics.Rotation;
                set => Physics.Rotation = value;
            }

            public FpVector2 Velocity => Physics.Velocity;
            public FpValue Radius => Physics.Radius;
            public FpValue DragFactor { get => Physics.DragFactor; set => Physics.DragFactor = value; }

            public bool Slowed { get => Physics.Slowed; set => Physics.Slowed = value; }

            public void HitPuck()
            {
                if (Ev_OnHitPuck == null)
                {
                    return;
                }

                Ev_OnHitPuck();
            }

            public void HitBounds()
            {
                if (Ev_OnHitBounds == null)
                {
                    return;
                }

                Ev_OnHitBounds();
            }

            public void TriggerGoal()
            {
                if (Ev_OnTriggerGoal == null)
                {
                    return;
                }
                Ev_OnTriggerGoal();
            }

            public void TriggerPass()
            {
                if (Ev_OnPass == null)
                {
                    return;
                }

                Ev_OnPass();
            }

            public void TriggerIntercept()
            {
                if (Ev_OnIntercept == null)
                {
                    return;
                }

                Ev_OnIntercept();
            }

            object ICloneable.Clone() => Clone();
            
            /// <summary>
            /// Only the simulation reference is carried over; event handlers are not copied, so the
            /// clone starts with no subscribers.
            /// </summary>
            public SimulationBall Clone() => new SimulationBall(m_Simulation);

            public SimulationBall CloneToSimulation(Simulation lSimulation) 
            {
                var clone = Clone();
                // Rebinding to the target simulation makes Physics resolve through that
                // simulation's world instead of the source's.
                clone.m_Simulation = lSimulation;
                return clone;
            }
        }
    }
}
