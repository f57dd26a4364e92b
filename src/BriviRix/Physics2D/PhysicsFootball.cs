using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    /// <summary>
    /// The ball: a circle whose drag a pass or interception can change for the turn, and which
    /// dies quickly once it has hit a slow zone (the back of a net).
    /// </summary>
    public class PhysicsFootball : PhysicsCircle
    {
        /// <summary>
        /// Drag once slowed: at 1/120 s steps the speed falls to under a twentieth in about a
        /// third of a second.
        /// </summary>
        private static readonly FpValue SLOWED_LINEAR_DRAG = (FpValue)10;

        public new class Record : PhysicsBody.Record
        {
            public readonly FpValue m_DragFactor;
            public readonly bool m_Slowed;

            public Record(PhysicsFootball lBall) : base(lBall)
            {
                m_DragFactor = lBall.DragFactor;
                m_Slowed = lBall.Slowed;
            }
        }

        public PhysicsFootball()
        {
            DragFactor = FpValue.one;
        }

        public FpValue DragFactor { get; set; }
        public bool Slowed { get; set; }

        public override FpValue LinearDrag =>
            Slowed ? FpMath.Max(SLOWED_LINEAR_DRAG, base.LinearDrag * DragFactor) : base.LinearDrag * DragFactor;

        public new Record SnapshotRecord
        {
            get { return new Record(this); }
        }

        public void Restore(Record lRecord)
        {
            DragFactor = lRecord.m_DragFactor;
            Slowed = lRecord.m_Slowed;
            base.Restore(lRecord);
        }
    }
}
