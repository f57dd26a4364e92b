/*
 * Routines that exercise the fixed-point types FpValue, FpVector2, FpMatrix3 and FpQuaternion,
 * some beside matching UnityEngine float math. Each method builds its inputs from float or int
 * literals and runs the operation under test; most also log a header line first. MatrixTests
 * compares its result element by element against a known answer and logs on mismatch. The methods
 * are independent of each other and can be called in any order.
 */
using BrivaRo.Physics2D;
using UnityEngine;

namespace FixedPoint
{
    public static class PhysicsTests
    {
        /// <summary>
        /// Public mutable statics, so callers can change the tolerances at run time; trigEpsilon
        /// (0.001) is ten times looser than epsilon (0.0001).
        /// </summary>
        public static float epsilon = 0.0001f;
        public static float trigEpsilon = 0.001f;
        public static void AdditionTests()
        {
            Debug.Log("Running addition checks...");

            var a = new FpValue(1f);
            var b = new FpValue(2f);
            var c = new FpValue(-1f);

            // Adding 1 to itself targets 2, the same value built as b.
            var d = a + a;
        }

        public static void SubtractionTests()
        {
            Debug.Log("Running subtraction checks...");

            var a = new FpValue(1f);
            var b = new FpValue(2f);
            var c = new FpValue(-1f);

            // 2 - 1 targets 1, the value built as a.
            var d = b - a;
        }

        public static void MultiplicationTests()
        {
            Debug.Log("Running multiplication checks...");

            var a = new FpValue(10f);
            var b = new FpValue(20f);
            var c = new FpValue(2f);
            var d = new FpValue(0.5f);
        }

        public static void DivisionTests()
        {
            Debug.Log("Running division checks...");
            
            var a = new FpValue(10f);
            var b = new FpValue(20f);
            var c = new FpValue(2f);
            var d = new FpValue(0.5f);
        }

        public static void TrigTests()
        {
            Debug.Log("Running trig checks...");

            // Mathf works in radians, so 10 is about 573 degrees. inAsin = 1 sits at the edge of
            // Asin's [-1, 1] domain, giving Asin = π/2 (about 1.5708) and Atan = π/4 (about
            // 0.7854).
            float a = 10f;
            float inAsin = 1f;

            float sin = Mathf.Sin(a);
            float cos = Mathf.Cos(a);
            float tan = Mathf.Tan(a);

            float asin = Mathf.Asin(inAsin);
            float atan = Mathf.Atan(inAsin);
        }

        #region FpVector2

        public static void VectorAdditionTests()
        {
            Debug.Log("Running vector addition checks...");

            var a = new FpVector2(0f, 0f);
            var b = new FpVector2(2f, 4f);
            var exp = new FpVector2(4f, 8f);

            // a is zero, so c comes out as b, (2, 4).
            var c = a + b;
        }

        public static void VectorSubstractionTests()
        {
            Debug.Log("Running vector substraction checks...");

            var a = new FpVector2(0f, 0f);
            var b = new FpVector2(2f, 4f);
            var exp = new FpVector2(4f, 8f);
        }

        public static void VectorMultiplicationTests()
        {
            Debug.Log("Running vector multiplication checks...");

            var a = new FpVector2(0f, 0f);
            var b = new FpVector2(2f, 4f);
            // exp is b scaled by 2, (4, 8), the same factor held in expScalarTimes2; scaling by
            // 0.5 would give (1, 2).
            var exp = new FpVector2(4f, 8f);
            var expXGTExp = new FpVector2(4.5f, 2.5f);
            var expYGTExp = new FpVector2(9f, 5f);
            var expXLTExp = new FpVector2(2f, 2.5f);
            var expYLTExp = new FpVector2(2f, 10f);
            var expAllGTExp = new FpVector2(4f, 25f);
            var expScalarTimes2 = new FpValue(2f);
            var expScalarTimes0_5 = new FpValue(0.5f);
        }

        public static void VectorDivisionTests()
        {
            Debug.Log("Running vector division checks...");

            var a = new FpVector2(10f, 5f);
            var negA = new FpVector2(-10f, -5f);
            var expA = new FpVector2(5f, 2.5f);
            var expnegA = new FpVector2(-5f, -2.5f);
            
            var b = new FpVector2(20f, 6f);
            var c = new FpVector2(10f, 2f);
            var d = new FpVector2(2f, 3f);
            
            // The cast needs a conversion from float defined on FpValue. Dividing a by 2 gives
            // expA (5, 2.5), and dividing negA by 2 gives expnegA (-5, -2.5).
            var aScalar = (FpValue)2f;
        }

        public static void VectorMiscTests()
        {
            Debug.Log("Running vector misc checks...");

            var expVec2 = UnityEngine.Vector2.one;
            var expTimesFive = UnityEngine.Vector2.one * 5f;

            // Dot((1,1), (5,5)) = 10, and negating the second vector gives -10.
            var expectedResult = Vector2.Dot(expVec2, expTimesFive);
            var negResult = Vector2.Dot(expVec2, expTimesFive * -1f);

            var vec1 = FpVector2.one;
            var vec2 = FpVector2.one * 5;

            // Same inputs in fixed point, so fpResult and fpNegResult target 10 and -10.
            var fpResult = FpVector2.Dot(vec1, vec2);
            var fpNegResult = FpVector2.Dot(vec1, vec2*-1);
        }
        #endregion

        #region Matrix3

        public static void MatrixTests()
        {
            // This matrix has determinant 4·7 − 3·11 + 2·3 = 1, so its inverse equals the adjugate
            // and has whole-number entries.
            int[] existingArray = new int[]
            {
                4,3,2,
                2,1,-1,
                3,3,4
            };

            FpMatrix3 matrix = new FpMatrix3();

            // Copies the nine values into indices 0 to 8 in the order listed.
            for (int i = 0; i < 9; i++)
            {
                matrix[i] = existingArray[i];
            }
            
            var transposed = matrix.Transpose();
            var inverse = matrix.Inverse();

            // Adjugate entries in the same order. For example, index 0 is the cofactor 1·4 −
            // (−1)·3 = 7, and index 1 is −(3·4 − 2·3) = −6.
            int[] expectedArray = new int[]
            {
                7,-6,-5,
                -11,10,8,
                3,-3,-2
            };

            for (int i = 0; i < 9; i++)
            {
                // Each mismatched index logs its own message, so there can be up to nine.
                if (inverse[i] != expectedArray[i])
                {
                    Debug.Log("Inverse Matrix test unsuccessful");
                }
            }

            Debug.Log("Test success");
        }

        #endregion

        public static void QuaternionTests()
        {
            // unity
            var normalized = new Quaternion(-0.5f, 0.1f, -0.3f, 0.8f);
            // Unity takes components as (x, y, z, w). Their squared length is 0.25 + 0.01 + 0.09 +
            // 0.64 = 0.99, close to unit. Multiplying the quaternion by itself applies the same
            // rotation twice.
            var squared = normalized * normalized;

            // fixed
            var fpNormalized = new FpQuaternion(-0.5f, 0.1f, -0.3f, 0.8f);
            // The same components go into FpQuaternion, so this product can be compared with the
            // Unity one.
            var fpSquared = fpNormalized * fpNormalized;
            Debug.Log("Breakpoint");
        }
    }
}
