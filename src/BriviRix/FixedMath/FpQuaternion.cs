/*
 * Holds a quaternion as four FpValue parts and combines two with the Hamilton product, all in
 * FpValue arithmetic; floats are used only when converting at construction.
 */
using System;

namespace BriviRix.FixedMath
{
    /// <summary>
    /// Quaternion of 16.16 fixed-point values, with w the scalar part.
    /// </summary>
    [Serializable]
    public struct FpQuaternion
    {
        public FpValue x;
        public FpValue y;
        public FpValue z;
        public FpValue w;

        public FpQuaternion(FpValue lX, FpValue lY, FpValue lZ, FpValue lW)
        {
            x = lX;
            y = lY;
            z = lZ;
            w = lW;
        }

        /// <summary>
        /// Each float is cast to FpValue before the main constructor runs, so rounding happens only
        /// in that cast.
        /// </summary>
        public FpQuaternion(float lX, float lY, float lZ, float lW)
            : this((FpValue)lX, (FpValue)lY, (FpValue)lZ, (FpValue)lW)
        {
        }

        /// <summary>
        /// Hamilton product: rotating by the result rotates by lRhs first, then by lLhs.
        /// </summary>
        public static FpQuaternion operator *(FpQuaternion lLhs, FpQuaternion lRhs)
        {
            // Each part sums four separately rounded FpValue products; for two identity
            // quaternions (0, 0, 0, 1), w is 1*1 - 0 - 0 - 0 = 1 and x, y, z stay 0.
            return new FpQuaternion(
                lLhs.w * lRhs.x + lLhs.x * lRhs.w + lLhs.y * lRhs.z - lLhs.z * lRhs.y,
                lLhs.w * lRhs.y + lLhs.y * lRhs.w + lLhs.z * lRhs.x - lLhs.x * lRhs.z,
                lLhs.w * lRhs.z + lLhs.z * lRhs.w + lLhs.x * lRhs.y - lLhs.y * lRhs.x,
                lLhs.w * lRhs.w - lLhs.x * lRhs.x - lLhs.y * lRhs.y - lLhs.z * lRhs.z);
        }

        public override string ToString()
        {
            return "(" + x.ToString() + ", " + y.ToString() + ", " + z.ToString() + ", " + w.ToString() + ")";
        }
    }
}
