/*
 * Wraps one puck of the active physics world, found by using its id as an index into that world's
 * puck array, and adds the team, card tier, card level and premium flag fixed at load. Physics
 * state such as position, stamina and stats is read through to the body on each access, so it
 * follows whichever world the simulation currently uses. The simulation sets Ducking from trigger
 * enter and exit events and reads it when play stops to choose recovery seats. It raises pass,
 * intercept, tackle and goal-area events through the Trigger methods.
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
        private class SimulationPuck : IPuck, ICloneable, IMatchElement
        {
            private Match.PlayerID m_PlayerId;
            /// <summary>
            /// Also the index into the world's puck array; team B ids continue after team A's, so
            /// ids are unique across both teams.
            /// </summary>
            private int m_PuckID;

            private Simulation m_Simulation;
            private readonly int m_CardTier;
            private readonly int m_CardLevel;
            private readonly bool m_IsPremium;

            public event System.Action Ev_OnPass;
            public event System.Action Ev_OnIntercept;
            public event System.Action<FpValue> Ev_OnTackled;
            public event System.Action<bool> Ev_OnInOwnGoalArea;

            public SimulationPuck(Match.PlayerID lPlayerId, int lPuckID, Simulation lSimulation, int lTier, int lLevel, bool lIsPremium)
            {
                m_PlayerId = lPlayerId;
                m_PuckID = lPuckID;

                m_Simulation = lSimulation;
                m_CardTier = lTier;
                m_CardLevel = lLevel;
                m_IsPremium = lIsPremium;
            }

            object ICloneable.Clone() => Clone();

            /// <summary>
            /// Ducking is an auto-property that is not set here, so a clone starts with Ducking
            /// false.
            /// </summary>
            public SimulationPuck Clone() => new SimulationPuck(m_PlayerId, m_PuckID, m_Simulation, m_CardTier, m_CardLevel, m_IsPremium)
            {
                m_PlayerId = m_PlayerId,
                m_PuckID = m_PuckID,
                m_Simulation = m_Simulation,
            };

            /// <summary>
            /// Rebinding the simulation reference makes Physics read, with the same puck id, from
            /// the target simulation's world.
            /// </summary>
            public SimulationPuck CloneToSimulation(Simulation lSimulation)
            {
                var clone = Clone();
                clone.m_Simulation = lSimulation;
                return clone;
            }

            /// <summary>
            /// Called for every puck at turn start. Clearing Ducking here means only trigger
            /// entries during this turn can send the puck to a recovery seat.
            /// </summary>
            public void BeginSimulationTurn()
            {
                Ducking = false;

                Physics.ResetState();
            }

            #region IPuck implementation

            public int PuckId => m_PuckID;
            public Match.PlayerID PlayerId => m_PlayerId;
            /// <summary>
            /// Resolved through the simulation's active world on each access, so the wrapper holds
            /// no physics state of its own.
            /// </summary>
            public PhysicsPuck Physics => m_Simulation.GetWorld().GetPuckById(m_PuckID);

            public FpVector2 Position {get => Physics.Position; set => Physics.Position = value; }
            public FpValue Rotation { get => Physics.Rotation; set => Physics.Rotation = value; }
            public FpVector2 Velocity => Physics.Velocity;
            public FpValue Radius => Physics.Radius;

            public FpValue LinearDrag => Physics.LinearDrag;

            public CardStats CardStats => Physics.CardStats;
            public PuckStats PuckStats => Physics.PuckStats;

            public FpValue Stamina => Physics.Stamina;
            public bool IsPremium => m_IsPremium;
            public FpValue NormalizedStamina => Physics.NormalizedStamina;
            public int CardTier => m_CardTier;
            public int CardLevel => m_CardLevel;

            public bool Ducking { get; set; }

            /// <summary>
            /// The simulation calls this for every puck at the start of each tick, before that
            /// tick's physics step.
            /// </summary>
            public void RecordVelocity()
            {
                Physics.RecordVelocity();
            }

            public void TakeShot(FpVector2 lShot)
            {
                Physics.TakeShot(lShot);
            }

            public void TakeNudge(FpVector2 lNudge)
            {
                Physics.TakeNudge(lNudge);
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

            /// <summary>
            /// The speed passed on is the relative speed of the two pucks from the tackle test, not
            /// this puck's own speed.
            /// </summary>
            public void TriggerTackle(FpValue lSpeed)
            {
                if (Ev_OnTackled == null)
                {
                    return;
                }

                Ev_OnTackled(lSpeed);
            }

            /// <summary>
            /// True on entering and false on leaving a near-miss area owned by this puck's team;
            /// the caller ignores areas owned by the other team.
            /// </summary>
            public void TriggerInOwnGoalArea(bool lIsInOwnGoalArea)
            {
                if (Ev_OnInOwnGoalArea == null)
                {
                    return;
                }

                Ev_OnInOwnGoalArea(lIsInOwnGoalArea);
            }

            #endregion
        }
    }
}
