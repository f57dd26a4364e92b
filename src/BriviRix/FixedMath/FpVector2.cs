using System;
using UnityEngine;

namespace BriviRix.FixedMath
{
    /// <summary>
    /// 2D vector of 16.16 fixed-point values. All maths runs on the raw ints, so results are the
    /// same on every platform; floats are only used to convert from engine types.
    /// </summary>
    [Serializable]
    public struct FpVector2
    {
        #region fields
        public FpValue x;
        public FpValue y;
        #endregion

        #region constructors
        public FpVector2(FpValue lX, FpValue lY)
        {
            x = lX;
            y = lY;
        }

        public FpVector2(float lX, float lY)
        {
            x = (FpValue)lX;
            y = (FpValue)lY;
        }

        public static FpVector2 Create(FpValue lX, FpValue lY)
        {
            return new FpVector2(lX, lY);
        }
        #endregion

        #region properties
        public FpValue sqrMagnitude { get { return x * x + y * y; } }

        /// <summary>
        /// The square root is taken of the raw squares summed in 64 bits, which avoids the
        /// overflow and rounding of going through sqrMagnitude.
        /// </summary>
        public FpValue magnitude
        {
            get
            {
                long lX = x.m_RawValue, lY = y.m_RawValue;
                return new FpValue((int)FpMath.SqrtRaw((ulong)(lX * lX) + (ulong)(lY * lY)));
            }
        }

        /// <summary>
        /// The zero vector stays zero.
        /// </summary>
        public FpVector2 normalized
        {
            get
            {
                FpValue lMagnitude = magnitude;
                if (lMagnitude == FpValue.zero)
                    return zero;
                return new FpVector2(x / lMagnitude, y / lMagnitude);
            }
        }
        #endregion

        #region methods
        public static FpValue Dot(FpVector2 lLhs, FpVector2 lRhs)
        {
            return lLhs.x * lRhs.x + lLhs.y * lRhs.y;
        }

        /// <summary>
        /// 2D cross product: the z of the 3D cross product.
        /// </summary>
        public static FpValue Cross(FpVector2 lLhs, FpVector2 lRhs)
        {
            return lLhs.x * lRhs.y - lLhs.y * lRhs.x;
        }

        /// <summary>
        /// Cross of a scalar (an angular velocity about z) with a vector: (-s * v.y, s * v.x).
        /// </summary>
        public static FpVector2 Cross(FpValue lLhs, FpVector2 lRhs)
        {
            return new FpVector2(-lLhs * lRhs.y, lLhs * lRhs.x);
        }

        /// <summary>
        /// lFraction is clamped to [0, 1], as in Vector2.Lerp.
        /// </summary>
        public static FpVector2 Lerp(FpVector2 lFrom, FpVector2 lTo, FpValue lFraction)
        {
            lFraction = FpMath.Clamp01(lFraction);
            return new FpVector2(lFrom.x + (lTo.x - lFrom.x) * lFraction, lFrom.y + (lTo.y - lFrom.y) * lFraction);
        }
        #endregion

        #region operators
        public static FpVector2 operator +(FpVector2 lLhs, FpVector2 lRhs)
        {
            return new FpVector2(lLhs.x + lRhs.x, lLhs.y + lRhs.y);
        }
        public static FpVector2 operator -(FpVector2 lLhs, FpVector2 lRhs)
        {
            return new FpVector2(lLhs.x - lRhs.x, lLhs.y - lRhs.y);
        }
        public static FpVector2 operator -(FpVector2 lValue)
        {
            return new FpVector2(-lValue.x, -lValue.y);
        }
        public static FpVector2 operator *(FpVector2 lLhs, FpValue lRhs)
        {
            return new FpVector2(lLhs.x * lRhs, lLhs.y * lRhs);
        }
        public static FpVector2 operator *(FpValue lLhs, FpVector2 lRhs)
        {
            return new FpVector2(lLhs * lRhs.x, lLhs * lRhs.y);
        }
        // Component-wise.
        public static FpVector2 operator *(FpVector2 lLhs, FpVector2 lRhs)
        {
            return new FpVector2(lLhs.x * lRhs.x, lLhs.y * lRhs.y);
        }
        // Division by zero gives zero components, as FpValue division does.
        public static FpVector2 operator /(FpVector2 lLhs, FpValue lRhs)
        {
            return new FpVector2(lLhs.x / lRhs, lLhs.y / lRhs);
        }

        public static bool operator ==(FpVector2 lLhs, FpVector2 lRhs)
        {
            return lLhs.x == lRhs.x && lLhs.y == lRhs.y;
        }
        public static bool operator !=(FpVector2 lLhs, FpVector2 lRhs)
        {
            return !(lLhs == lRhs);
        }

        public static explicit operator FpVector2(Vector2 lValue)
        {
            return new FpVector2((FpValue)lValue.x, (FpValue)lValue.y);
        }
        #endregion

        #region object
        public override bool Equals(object lObj)
        {
            return lObj is FpVector2 && (FpVector2)lObj == this;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return "(" + x.ToString() + ", " + y.ToString() + ")";
        }

        /// <summary>
        /// The raw 16.16 ints, for exact comparison of logs between runs.
        /// </summary>
        public string ToRawString()
        {
            return "(" + x.m_RawValue + ", " + y.m_RawValue + ")";
        }
        #endregion

        #region static stuff
        public static readonly FpVector2 zero = new FpVector2(FpValue.zero, FpValue.zero);
        public static readonly FpVector2 one = new FpVector2(FpValue.one, FpValue.one);
        public static readonly FpVector2 up = new FpVector2(FpValue.zero, FpValue.one);
        public static readonly FpVector2 left = new FpVector2(-FpValue.one, FpValue.zero);
        public static readonly FpVector2 right = new FpVector2(FpValue.one, FpValue.zero);
        #endregion
    }
}
