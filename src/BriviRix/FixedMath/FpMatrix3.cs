using System;
using UnityEngine;

namespace BriviRix.FixedMath
{
    [Serializable]
    public struct FpMatrix3
    {
        /// <summary>
        /// Each field is named m&lt;row&gt;&lt;column&gt;. The fields are stored column by column,
        /// so the flat index is row + column * 3. For example, m21 is index 5.
        /// </summary>
        public FpValue m00, m10, m20, m01, m11, m21, m02, m12, m22;

        public FpValue this[int row, int column]
        {
            get
            {
                return this[row + column * 3];
            }

            set
            {
                this[row + column * 3] = value;
            }
        }

        public FpValue this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return this.m00;
                    case 1: return this.m10;
                    case 2: return this.m20;
                    case 3: return this.m01;
                    case 4: return this.m11;
                    case 5: return this.m21;
                    case 6: return this.m02;
                    case 7: return this.m12;
                    case 8: return this.m22;
                }
                // Any index outside the range 0 to 8 throws.
                throw new IndexOutOfRangeException("Invalid matrix index!");
            }

            set
            {
                switch (index)
                {
                    case 0: m00 = value; break;
                    case 1: m10 = value; break;
                    case 2: m20 = value; break;
                    case 3: m01 = value; break;
                    case 4: m11 = value; break;
                    case 5: m21 = value; break;
                    case 6: m02 = value; break;
                    case 7: m12 = value; break;
                    case 8: m22 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        /// <summary>
        /// Sets the values of this matrix from the three given vectors.
        /// </summary>
        public void SetComponents(FpVector3 compOne, FpVector3 compTwo, FpVector3 compThree)
        {
            // Each argument supplies one value per row, at flat indices 0..2, 3..5 and 6..8.
            this[0] = compOne.x; this[1] = compTwo.x; this[2] = compThree.x;
            this[3] = compOne.y; this[4] = compTwo.y; this[5] = compThree.y;
            this[6] = compOne.z; this[7] = compTwo.z; this[8] = compThree.z;
        }

        /// <summary>
        /// Transform the given vector by this matrix.
        /// </summary>
        public FpVector3 Transform(FpVector3 v)
        {
            return this * v;
        }

        /// <summary>
        /// Transform the given vector by the transpose of this matrix.
        /// </summary>
        public FpVector3 TransformTranspose(FpVector3 v)
        {
            return new FpVector3(
                v.x * this[0] + v.y * this[3] + v.z * this[6],
                v.x * this[1] + v.y * this[4] + v.z * this[7],
                v.x * this[2] + v.y * this[5] + v.z * this[8]
                );
        }

        /// <summary>
        /// Gets the determinant of this matrix.
        /// </summary>
        public FpValue Determinant
        {
            get
            {
                // The products are computed once and shared between terms of the cofactor
                // expansion.
                FpMatrix3 m = this;

                FpValue x = m[0] * m[4];
                FpValue y = m[0] * m[5];
                FpValue z = m[1] * m[3];
                FpValue w = m[2] * m[3];
                FpValue u = m[1] * m[6];
                FpValue t = m[2] * m[6];
                return ((((((x * m[8]) - (y * m[7])) - (z * m[8])) + (w * m[7])) + (u * m[5])) - (t * m[4]));
            }

        }

        /// <summary>
        /// Sets the value of this matrix as the inverse of the given
        /// matrix.
        /// </summary>
        public void SetInverse(FpMatrix3 m)
        {
            // The determinant is worked out inline here, so that the products m0m4 to m2m6 can
            // be reused for the cofactors below.
            FpValue m0m4 = m[0] * m[4];
            FpValue m0m5 = m[0] * m[5];
            FpValue m1m3 = m[1] * m[3];
            FpValue m2m3 = m[2] * m[3];
            FpValue m1m6 = m[1] * m[6];
            FpValue m2m6 = m[2] * m[6];
            FpValue determinant = m0m4 * m[8] - m0m5 * m[7] - m1m3 * m[8] + m2m3 * m[7] + m1m6 * m[5] - m2m6 * m[4];
            // Make sure the determinant is non-zero
            if (determinant == FpValue.zero) return;
            // The reciprocal is taken once, so each entry then costs a single fixed-point multiply
            // instead of a divide.
            FpValue inverseDeterminant = FpValue.one / determinant;

            this[0] = (m[4] * m[8] - m[5] * m[7]) * inverseDeterminant;
            this[1] = -(m[1] * m[8] - m[2] * m[7]) * inverseDeterminant;
            this[2] = (m[1] * m[5] - m[2] * m[4]) * inverseDeterminant;
            this[3] = -(m[3] * m[8] - m[5] * m[6]) * inverseDeterminant;
            this[4] = (m[0] * m[8] - m2m6) * inverseDeterminant;
            this[5] = -(m0m5 - m2m3) * inverseDeterminant;
            this[6] = (m[3] * m[7] - m[4] * m[6]) * inverseDeterminant;
            this[7] = -(m[0] * m[7] - m1m6) * inverseDeterminant;
            this[8] = (m0m4 - m1m3) * inverseDeterminant;
        }

        /// <summary>
        /// Returns a new matrix containing the inverse of this matrix.
        /// </summary>
        public FpMatrix3 Inverse()
        {
            FpMatrix3 result = new FpMatrix3();
            result.SetInverse(this);
            return result;
        }

        /// <summary>
        /// Sets this matrix to be the transpose of the given matrix.
        /// </summary>
        public void SetTranspose(FpMatrix3 m)
        {
            this[0] = m[0];
            this[1] = m[3];
            this[2] = m[6];
            this[3] = m[1];
            this[4] = m[4];
            this[5] = m[7];
            this[6] = m[2];
            this[7] = m[5];
            this[8] = m[8];
        }

        /// <summary>
        /// Returns a new matrix containing the transpose of this matrix.
        /// </summary>
        public FpMatrix3 Transpose()
        {
            FpMatrix3 result = new FpMatrix3();
            result.SetTranspose(this);
            return result;
        }

        /// <summary>
        /// Sets this matrix to be the rotation matrix corresponding to
        /// the given quaternion.
        /// </summary>
        public void SetOrientation(FpQuaternion q)
        {
            // The rotation formulas assume q is a unit quaternion. A non-unit q also scales and
            // skews the result.
            this[0] = FpValue.one - (FpValue.two * q.y * q.y + FpValue.two * q.z * q.z);
            this[1] = FpValue.two * q.x * q.y + FpValue.two * q.z * q.w;
            this[2] = FpValue.two * q.x * q.z - FpValue.two * q.y * q.w;
            this[3] = FpValue.two * q.x * q.y - FpValue.two * q.z * q.w;
            this[4] = FpValue.one - (FpValue.two * q.x * q.x + FpValue.two * q.z * q.z);
            this[5] = FpValue.two * q.y * q.z + FpValue.two * q.x * q.w;
            this[6] = FpValue.two * q.x * q.z + FpValue.two * q.y * q.w;
            this[7] = FpValue.two * q.y * q.z - FpValue.two * q.x * q.w;
            this[8] = FpValue.one - (FpValue.two * q.x * q.x + FpValue.two * q.y * q.y);
        }


        /// <summary>
        /// Flat indices 0..2 are combined with x, y and z to form the first component of the
        /// result. TransformTranspose uses indices 0, 3 and 6 for its first component instead.
        /// </summary>
        public static FpVector3 operator *(FpMatrix3 m, FpVector3 v)
        {
            return new FpVector3(
                v.x * m[0] + v.y * m[1] + v.z * m[2],
                v.x * m[3] + v.y * m[4] + v.z * m[5],
                v.x * m[6] + v.y * m[7] + v.z * m[8]
                );
        }
    }
}
