/*
 * Computes sine and cosine of 16.16 fixed-point angles in radians using only integer math. Sin
 * reduces the raw angle against FpValue's pi constants, then evaluates an odd polynomial in Horner
 * form, with each product rescaled by RawMultiply. Cos reuses Sin.
 */
namespace BriviRix.FixedMath
{
    public class FpTrig
    {
        public static FpValue Sin(FpValue lInput)
        {
            // Wrap into (-2pi, 2pi), then into [-pi, pi], then fold into [-pi/2, pi/2] with
            // sin(pi - x) = sin(x), so the polynomial only sees its accurate range.
            long lRad = lInput.rawValue % FpValue.twoPi.rawValue;

            if (lRad > FpValue.pi.rawValue)
            {
                lRad -= FpValue.twoPi.rawValue;
            }
            else if (lRad < -FpValue.pi.rawValue)
            {
                lRad += FpValue.twoPi.rawValue;
            }

            if (lRad > FpValue.halfPi.rawValue)
            {
                lRad = FpValue.pi.rawValue - lRad;
            }
            else if (lRad < -FpValue.halfPi.rawValue)
            {
                lRad = -FpValue.pi.rawValue - lRad;
            }

            long lRSquared = RawMultiply(lRad, lRad);

            long lS = RawMultiply(-13, lRSquared) + 546;
            lS = RawMultiply(lS, lRSquared) - 10923;
            // 65536 is the raw 16.16 one, so for small angles the last step returns about lRad.
            lS = RawMultiply(lS, lRSquared) + 65536;
            lS = RawMultiply(lS, lRad);

            return new FpValue((int)lS);
        }

        public static FpValue Cos(FpValue lDirection)
        {
            return Sin(lDirection + FpValue.halfPi);
        }

        private static long RawMultiply(long lLhs, long lRhs)
        {
            // The product is shifted back to the 16.16 scale, and the int cast keeps its low 32
            // bits before it widens to long again.
            return (int)(lLhs * lRhs >> 16);
        }
    }
}
