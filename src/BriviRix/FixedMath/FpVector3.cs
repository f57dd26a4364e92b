/*
 * Holds three fixed-point components and scales them by a fixed-point factor from either side. The
 * explicit cast from Unity's Vector3 converts each float component through FpValue's own explicit
 * conversion.
 */
using System;
using UnityEngine;

namespace BriviRix.FixedMath
{
    /// <summary>
    /// 3D vector of 16.16 fixed-point values.
    /// </summary>
    [Serializable]
    public struct FpVector3
    {
        public FpValue x;
        public FpValue y;
        public FpValue z;

        public FpVector3(FpValue lX, FpValue lY, FpValue lZ)
        {
            x = lX;
            y = lY;
            z = lZ;
        }

        public static FpVector3 operator *(FpVector3 lLhs, FpValue lRhs)
        {
            return new FpVector3(lLhs.x * lRhs, lLhs.y * lRhs, lLhs.z * lRhs);
        }
        /// <summary>
        /// Forwards to the vector-first operator, so both operand orders give the same
        /// per-component products.
        /// </summary>
        public static FpVector3 operator *(FpValue lLhs, FpVector3 lRhs)
        {
            return lRhs * lLhs;
        }

        public static explicit operator FpVector3(Vector3 lValue)
        {
            return new FpVector3((FpValue)lValue.x, (FpValue)lValue.y, (FpValue)lValue.z);
        }

        public override string ToString()
        {
            return "(" + x.ToString() + ", " + y.ToString() + ", " + z.ToString() + ")";
        }

        public static readonly FpVector3 one = new FpVector3(FpValue.one, FpValue.one, FpValue.one);
    }
}
