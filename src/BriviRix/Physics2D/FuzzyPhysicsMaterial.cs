/*
 * Stores per-body surface settings (linear and angular drag, restitution, and static and dynamic
 * friction) as serializable fixed-point values. The property setters clamp negative input to zero.
 */
using System;
using BriviRix.FixedMath;

namespace BriviRix.Physics2D
{
    [Serializable]
    public class FuzzyPhysicsMaterial
    {
        /// <summary>
        /// These fields are public, so writing them directly skips the zero clamp that the matching
        /// properties apply.
        /// </summary>
        public FpValue m_LinearDrag = FpValue.one;
        public FpValue m_AngularDrag = FpValue.zero;
        public FpValue m_Restitution = FpValue.one;
        public FpValue m_StaticFriction = FpValue.half;
        public FpValue m_DynamicFriction = FpValue.half;

        public FuzzyPhysicsMaterial()
        {
            
        }

        #region modifiers

        public FpValue LinearDrag
        {
            get { return m_LinearDrag; }
            set
            {
                // FpMath.Max with zero turns negative input into zero, so a value of -0.5 is
                // stored as 0. Zero and positive values are stored unchanged.
                m_LinearDrag = FpMath.Max(value, FpValue.zero);
            }
        }

        public FpValue AngularDrag
        {
            get { return m_AngularDrag; }
            set
            {
                m_AngularDrag = FpMath.Max(value, FpValue.zero);
            }
        }

        public FpValue Restitution
        {
            get { return m_Restitution; }
            set
            {
                m_Restitution = FpMath.Max(value, FpValue.zero);
            }
        }

        public FpValue StaticFriction
        {
            get { return m_StaticFriction; }
            set
            {
                m_StaticFriction = FpMath.Max(value, FpValue.zero);
            }
        }

        public FpValue DynamicFriction
        {
            get { return m_DynamicFriction; }
            set
            {
                m_DynamicFriction = FpMath.Max(value, FpValue.zero);
            }
        }
        #endregion
    }
}
