namespace BriviRix.FixedMath
{
    /// <summary>
    /// Mathf-like helpers over FpValue. Everything works on the raw 16.16 ints, so results are
    /// deterministic.
    /// </summary>
    public static class FpMath
    {
        /// <summary>
        /// Tolerance for comparisons and slop: raw 409, about 0.00624 (the raw slop used by the
        /// older BrivaRo collision solver), not the smallest step.
        /// </summary>
        public static readonly FpValue Epsilon = new FpValue(409);
        public static readonly FpValue PI = FpValue.pi;
        public static readonly FpValue HalfPI = FpValue.halfPi;

        public static FpValue Max(FpValue lA, FpValue lB)
        {
            return lA > lB ? lA : lB;
        }

        public static FpValue Min(FpValue lA, FpValue lB)
        {
            return lA < lB ? lA : lB;
        }

        public static FpValue Abs(FpValue lValue)
        {
            return lValue.m_RawValue < 0 ? -lValue : lValue;
        }

        /// <summary>
        /// One for zero and above, minus one below zero, as Mathf.Sign.
        /// </summary>
        public static FpValue Sign(FpValue lValue)
        {
            return lValue.m_RawValue < 0 ? -FpValue.one : FpValue.one;
        }

        public static FpValue Clamp(FpValue lValue, FpValue lMin, FpValue lMax)
        {
            if (lValue < lMin)
                return lMin;
            return lValue > lMax ? lMax : lValue;
        }

        public static FpValue Clamp01(FpValue lValue)
        {
            return Clamp(lValue, FpValue.zero, FpValue.one);
        }

        /// <summary>
        /// lFraction is clamped to [0, 1], as in Mathf.Lerp.
        /// </summary>
        public static FpValue Lerp(FpValue lFrom, FpValue lTo, FpValue lFraction)
        {
            return lFrom + (lTo - lFrom) * Clamp01(lFraction);
        }

        /// <summary>
        /// Note the argument order: the value comes first. Where lValue lies from lFrom (0) to
        /// lTo (1), clamped to [0, 1]; zero when lFrom equals lTo. InverseLerp(5, 20, 0) is 0.75.
        /// </summary>
        public static FpValue InverseLerp(FpValue lValue, FpValue lFrom, FpValue lTo)
        {
            if (lFrom == lTo)
                return FpValue.zero;
            return Clamp01((lValue - lFrom) / (lTo - lFrom));
        }

        public static bool Approximately(FpValue lA, FpValue lB)
        {
            return Abs(lA - lB) < Epsilon;
        }

        /// <summary>
        /// Integer square root of the raw value shifted up by 16, rounded down. Zero for zero and
        /// negative input.
        /// </summary>
        public static FpValue Sqrt(FpValue lValue)
        {
            if (lValue.m_RawValue <= 0)
                return FpValue.zero;
            return new FpValue((int)SqrtRaw((ulong)lValue.m_RawValue << FpValue.ExponentSize));
        }

        /// <summary>
        /// Floor of the square root of an unsigned 64-bit integer, bit by bit.
        /// </summary>
        internal static ulong SqrtRaw(ulong lValue)
        {
            ulong lResult = 0;
            ulong lBit = 1UL << 62;
            while (lBit > lValue)
                lBit >>= 2;
            while (lBit != 0)
            {
                if (lValue >= lResult + lBit)
                {
                    lValue -= lResult + lBit;
                    lResult = (lResult >> 1) + lBit;
                }
                else
                {
                    lResult >>= 1;
                }
                lBit >>= 2;
            }
            return lResult;
        }

        public static FpValue Sin(FpValue lRadians)
        {
            return FpTrig.Sin(lRadians);
        }

        public static FpValue Cos(FpValue lRadians)
        {
            return FpTrig.Cos(lRadians);
        }

        /// <summary>
        /// Scaled in 64 bits: raw * pi / 180, truncated toward zero.
        /// </summary>
        public static FpValue DegreesToRadians(FpValue lDegrees)
        {
            return new FpValue((int)((long)lDegrees.m_RawValue * PI.m_RawValue / (180L << FpValue.ExponentSize)));
        }
    }
}
