using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    /// <summary>
    /// A footballer's puck: a circle whose radius, drag and shot strength come from the card's
    /// stats, with the stamina that tackles wear down.
    /// </summary>
    public class PhysicsPuck : PhysicsCircle
    {
        /// <summary>
        /// What the puck did this turn. Only the shooting (Active) puck can kick the ball.
        /// </summary>
        public enum PuckState
        {
            Idle,
            Active,
            Nudged
        }

        /// <summary>
        /// Motion plus everything a plain puck needs to become this one again (stats, stamina,
        /// turn flags).
        /// </summary>
        public new class Record : PhysicsBody.Record
        {
            public readonly FootballerStats m_FootballerStats;
            public readonly FpValue m_Radius;
            public readonly FpValue m_Stamina;
            public readonly FpValue m_DragFactor;
            public readonly FpVector2 m_PrevVelocity;
            public readonly PuckState m_State;
            public readonly bool m_Tackled;

            public Record(PhysicsPuck lPuck) : base(lPuck)
            {
                m_FootballerStats = lPuck.m_FootballerStats;
                m_Radius = lPuck.Radius;
                m_Stamina = lPuck.Stamina;
                m_DragFactor = lPuck.DragFactor;
                m_PrevVelocity = lPuck.PrevVelocity;
                m_State = lPuck.State;
                m_Tackled = lPuck.Tackled;
            }
        }

        private FootballerStats m_FootballerStats;

        public PhysicsPuck()
        {
            DragFactor = FpValue.one;
        }

        public PhysicsPuck(FpValue lStamina, FootballerStats lFootballerStats) : this()
        {
            m_FootballerStats = lFootballerStats;
            Stamina = lStamina;
            if (lFootballerStats != null && lFootballerStats.PuckStats != null)
            {
                Radius = lFootballerStats.PuckStats.Radius;
            }
        }

        public PuckStats PuckStats => m_FootballerStats != null ? m_FootballerStats.PuckStats : null;
        public CardStats CardStats => m_FootballerStats != null ? m_FootballerStats.CardStats : null;

        public FpValue Stamina { get; set; }
        public FpValue DragFactor { get; set; }
        public FpVector2 PrevVelocity { get; private set; }
        public PuckState State { get; private set; }
        /// <summary>
        /// Set once the puck has lost stamina to a tackle this turn.
        /// </summary>
        public bool Tackled { get; set; }

        /// <summary>
        /// Stamina as a fraction of the card's maximum, from 0 to 1.
        /// </summary>
        public FpValue NormalizedStamina =>
            PuckStats != null ? FpMath.Clamp01(Stamina / PuckStats.MaxStamina) : FpValue.one;

        /// <summary>
        /// The stats' stamina-dependent drag (the material's when there are no stats), scaled by
        /// DragFactor.
        /// </summary>
        public override FpValue LinearDrag =>
            (PuckStats != null ? PuckStats.LinearDrag(Stamina) : base.LinearDrag) * DragFactor;

        public void RecordVelocity()
        {
            PrevVelocity = Velocity;
        }

        /// <summary>
        /// Clears the last turn's flags: the puck is idle, untackled and back to normal drag.
        /// </summary>
        public void ResetState()
        {
            State = PuckState.Idle;
            Tackled = false;
            DragFactor = FpValue.one;
        }

        /// <summary>
        /// lShot is the direction scaled by strength (length up to one) and times ShotPower gives
        /// the launch velocity.
        /// </summary>
        public void TakeShot(FpVector2 lShot)
        {
            State = PuckState.Active;
            Velocity = lShot * (PuckStats != null ? PuckStats.ShotPower : FpValue.one);
        }

        public void TakeNudge(FpVector2 lNudge)
        {
            State = PuckState.Nudged;
            Velocity = lNudge * (PuckStats != null ? PuckStats.NudgePower : FpValue.one);
        }

        public new Record SnapshotRecord
        {
            get { return new Record(this); }
        }

        public void Restore(Record lRecord)
        {
            m_FootballerStats = lRecord.m_FootballerStats;
            Radius = lRecord.m_Radius;
            // Inertia depends on the radius, so the mass is set again to recompute it.
            Mass = Mass;
            Stamina = lRecord.m_Stamina;
            DragFactor = lRecord.m_DragFactor;
            PrevVelocity = lRecord.m_PrevVelocity;
            State = lRecord.m_State;
            Tackled = lRecord.m_Tackled;
            base.Restore(lRecord);
        }
    }
}
