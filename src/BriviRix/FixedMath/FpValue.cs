/*
 * Represents a signed 16.16 fixed-point number in one int, m_RawValue, whose value is raw/65536,
 * so raw 98304 is 1.5. Arithmetic, comparison, shifts and hashing work directly on the raw int.
 * Products and quotients are widened to long and rescaled by ExponentSize. Conversions move
 * between whole or real numbers and the raw scale, while the string constructor parses decimal
 * text and ToString prints it back digit by digit. The static constants at the end are built with
 * these same operators and the parser, so their declaration order matters.
 */
using System;
using System.Text;
using UnityEngine;

namespace BriviRix.FixedMath
{
    [Serializable]
    public struct FpValue : IComparable<FpValue>
    {
        #region fields
        public const int ExponentSize = 16;
        /// <summary>
        /// The entire state of the value; it is public and writable, so any code can set the raw
        /// scale directly.
        /// </summary>
        public int m_RawValue;
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the Fp1616 struct. Users `intVal << ExponentSize` unless you need
        /// something different in there.
        /// </summary>
        /// <param name="lRawValue">Fixed-point bean counter</param>
        public FpValue(int lRawValue)
        {
            m_RawValue = lRawValue;
        }

        /// <summary>
        /// Converts a float value (not a raw value), truncating toward zero like the float cast.
        /// </summary>
        public FpValue(float lValue)
        {
            // For example, 1.5f gives 98304 and -0.3f gives -19660, because 65536 * -0.3 is
            // -19660.8.
            m_RawValue = (int)((1 << ExponentSize) * lValue);
        }

        /// <summary>
        /// Initializes a new instance of the Fp1616 struct from the given decimal string.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="lValue"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="lValue"/> is an empty string.</exception>
        /// <exception cref="ArgumentOutOfRangeException">The value is out of the range of Fp1616</exception>
        /// Not particularly perf optimized, don't call this at runtime ok?
        public FpValue(string lValue)
        {
            // Whole and fractional digits are parsed as magnitudes, and the sign is applied once
            // at the end. lTraveler counts characters after a leading '-', so at a '.' it equals
            // the number of whole digits starting at lWholeStart.
            bool lNegative = false;
            bool lParsing = false;
            FpValue lWhole = zero, lFract = zero;
            FpValue lScaler = one/ten;
            int lWholeStart = 0, lTraveler = 0;

            if (lValue == null)
                throw new ArgumentNullException("Cannot parse null string.");
            if (lValue.Length == 0)
                throw new ArgumentException("Cannot parse empty string.");
            // Paranoia...
            foreach (var lChar in lValue)
            {
                // The index in sValidChar doubles as the case selector below: 0 is '-', 1 is '.',
                // and 2 and up are digits. Any other character, such as a space or '+', throws.
                var lIdx = Array.IndexOf(sValidChar, lChar);
                if (lIdx == -1)
                    throw new ArgumentException();

                switch (lIdx)
                {
                    case 0: // '-'
                        // lTraveler above zero means a digit was already read, so '-' is only
                        // accepted before the digits.
                        if (lTraveler > 0) // - in the middle.
                            throw new ArgumentException("Unepxcted char '-'.");

                        lNegative = true;
                        lWholeStart++;
                        // Set to -1 so the increment at the end of the loop brings it back to 0
                        // and the '-' is not counted as a digit.
                        lTraveler = -1;
                        break;

                    case 1: // '.'
                        if (lParsing)
                            throw new Exception("Unexpcted char '.'.");
                        // Rejects a '.' with no whole digits before it, such as ".5" or "-.5".
                        if (lTraveler == 0)
                            throw new Exception("Unexpcted char '.'.");

                        long l;
                        if (!Int64.TryParse(lValue.Substring(lWholeStart, lTraveler),out l))
                            throw new ArgumentOutOfRangeException("Value out of Fp1616 range.");
                        // Caps l so that shifting it left by 16 below stays well inside long
                        // before the exact range test.
                        if (l > 2147483649L)
                            throw new ArgumentOutOfRangeException("Value out of Fp1616 range.");

                        // This allows whole parts up to 32767 when positive, since 32768<<16
                        // exceeds MaxValue's raw value, and down to 32768 when negative, since
                        // -(32768<<16) equals MinValue's raw value.
                        if (lNegative)
                        {
                            long lNegNumber = -(l << ExponentSize);
                            if (lNegNumber < MinValue.m_RawValue)
                                throw new ArgumentOutOfRangeException("Value out of Fp1616 range.");
                        }
                        else
                        {
                            long lPosNumber = l << ExponentSize;
                            if (lPosNumber > MaxValue.m_RawValue)
                                throw new ArgumentOutOfRangeException("Value out of Fp1616 range.");
                        }

                        // The whole part goes through the long and int conversions, which amounts
                        // to l<<16 computed in int.
                        lWhole = (FpValue)l;
                        lParsing = true;
                        break;

                    default:
                        if (lParsing)
                        {
                            // Each digit adds digit*lScaler in raw units, and lScaler runs 6553,
                            // 655, 65, 6, 0 because every division by ten truncates. So "0.5"
                            // becomes raw 32765, not 32768.
                            lFract += (FpValue)Int32.Parse(lChar.ToString()) * lScaler;
                            lScaler /= ten;
                            // This break leaves only the switch, so lTraveler still advances and
                            // later digits multiply a zero scaler and add nothing; at most four
                            // fractional digits count.
                            if (lScaler == zero)
                                break; // This is a hack, but meh.
                        }
                        break;
                }

                lTraveler++;
            }

            // Did we parse nothing at all?
            if (lTraveler == 0)
                throw new ArgumentException("Unexpected end of sequence.");

            // No '.' was seen, so all digits form the whole part, checked by the same range rules
            // as in the '.' branch.
            if (!lParsing)
            {
                long l;
                if (!Int64.TryParse(lValue.Substring(lWholeStart, lTraveler), out l))
                    throw new ArgumentOutOfRangeException("Value out of Fp1616 range.");
                if (l > 2147483649L)
                    throw new ArgumentOutOfRangeException("Value out of Fp1616 range.");

                if (lNegative)
                {
                    long lNegNumber = -(l << ExponentSize);
                    if (lNegNumber < MinValue.m_RawValue)
                        throw new ArgumentOutOfRangeException("Value out of Fp1616 range.");
                }
                else
                {
                    long lPosNumber = l << ExponentSize;
                    if (lPosNumber > MaxValue.m_RawValue)
                        throw new ArgumentOutOfRangeException("Value out of Fp1616 range.");
                }
                lWhole = (FpValue) l;
            }

            // Both parts are magnitudes here; negating last turns "-1.5" into -(65536 + 32765) =
            // -98301.
            int lRaw = lWhole.m_RawValue + lFract.m_RawValue;
            m_RawValue = lNegative ? -lRaw : lRaw;
        }

        /// <summary>
        /// Returns 10 to the power lFactor for lFactor of 1 or more; any smaller factor still
        /// yields 10, because the loop then does not run.
        /// </summary>
        private static long TenPow(int lFactor)
        {
            long lRetVal = 10;
            for (int i = 1; i < lFactor; i++)
            {
                lRetVal *= 10;
            }
            return lRetVal;
        }
        #endregion

        #region properties
        public int rawValue { get { return m_RawValue; } }
        /// <summary>
        /// Goes through the implicit float conversion, so it has the same 1/65536 resolution.
        /// </summary>
        public float FloatValue { get { return (float)this; } }
        #endregion

        #region factories
        /// <summary>
        /// Whole value when lShift is true, otherwise a raw 16.16 value: Create(409L, false) is
        /// about 0.00624.
        /// </summary>
        public static FpValue Create(long lValue, bool lShift = true)
        {
            // The long is cut to int before the shift, so only whole values from -32768 to 32767
            // map exactly.
            return lShift ? (FpValue)lValue : new FpValue((int)lValue);
        }
        public static FpValue Create(double lValue)
        {
            return (FpValue)lValue;
        }
        #endregion

        #region operators
        public static FpValue operator *(FpValue lLhs, FpValue lRhs)
        {
            // Example: 1.5 * 2 is 98304 * 131072 = 12884901888, and shifting right by 16 gives
            // 196608, which is 3.0. The int cast keeps only the low 32 bits of an out-of-range
            // result.
            return new FpValue((int)((((long)lLhs.m_RawValue) * ((long)lRhs.m_RawValue)) >> ExponentSize));
        }
        public static FpValue operator /(FpValue lLhs, FpValue lRhs)
        {
            // Division by zero yields zero rather than an exception.
            if (lRhs == zero)
                return zero;

            // The numerator is shifted up first so the quotient stays in 16.16. For one/ten this
            // is (65536<<16)/655360 = 6553, truncated toward zero.
            return new FpValue((int)((((long)lLhs.m_RawValue) << ExponentSize) / lRhs.m_RawValue));
        }
        public static FpValue operator %(FpValue lLhs, FpValue lRhs)
        {
            // The raw remainder keeps the 16.16 scale and the sign of lLhs. Unlike /, a zero lRhs
            // throws DivideByZeroException.
            return new FpValue(lLhs.m_RawValue % lRhs.m_RawValue);
        }
        public static FpValue operator +(FpValue lLhs, FpValue lRhs)
        {
            return new FpValue(lLhs.m_RawValue + lRhs.m_RawValue);
        }
        public static FpValue operator -(FpValue lLhs, FpValue lRhs)
        {
            return new FpValue(lLhs.m_RawValue - lRhs.m_RawValue);
        }
        // Unary operators
        public static FpValue operator -(FpValue lValue)
        {
            return new FpValue(-lValue.m_RawValue);
        }

        // Comparison operators
        public static bool operator ==(FpValue lLhs, FpValue lRhs)
        {
            // Comparing raw ints matches the order of the values, because every value shares one
            // scale factor.
            return (lLhs.m_RawValue == lRhs.m_RawValue);
        }
        public override bool Equals(object lObj)
        {
            // null and boxed values of other types give false. Equality and GetHashCode both use
            // only the raw value, so equal values hash alike.
            return lObj is FpValue ? ((FpValue) lObj).m_RawValue == m_RawValue : false;
        }
        public static bool operator !=(FpValue lLhs, FpValue lRhs)
        {
            return !(lLhs.m_RawValue == lRhs.m_RawValue);
        }
        public static bool operator >=(FpValue lLhs, FpValue lRhs)
        {
            return lLhs.m_RawValue >= lRhs.m_RawValue;
        }
        public static bool operator <=(FpValue lLhs, FpValue lRhs)
        {
            return lLhs.m_RawValue <= lRhs.m_RawValue;
        }
        public static bool operator >(FpValue lLhs, FpValue lRhs)
        {
            return lLhs.m_RawValue > lRhs.m_RawValue;
        }
        public static bool operator <(FpValue lLhs, FpValue lRhs)
        {
            return lLhs.m_RawValue < lRhs.m_RawValue;
        }

        // Conversion operators
        public static explicit operator int (FpValue lValue)
        {
            // The arithmetic shift floors toward negative infinity: raw -98304 (-1.5) gives -2,
            // not -1.
            return (lValue.m_RawValue >> ExponentSize);
        }
        public static explicit operator long (FpValue lValue)
        {
            // The long and ulong conversions go through the int conversion, so they floor the same
            // way.
            return (int) lValue;
        }
        public static explicit operator ulong (FpValue lValue)
        {
            return (ulong)(int) lValue;
        }
        // Implicit so values pass straight to float (display) code.
        public static implicit operator float (FpValue lValue)
        {
            // grainf is 1/65536, so raw 98304 gives 1.5f.
            return lValue.m_RawValue * grainf;
        }
        public static explicit operator double (FpValue lValue)
        {
            return lValue.m_RawValue * grain;
        }

        // Back from casting!
        // int and float convert implicitly, so literals mix with FpValue. Mixed arithmetic still
        // runs in FpValue, since C# picks user-defined operators before the built-in float ones.
        public static implicit operator FpValue(int lValue)
        {
            // Shifting left by 16 keeps only whole values from -32768 to 32767 intact; higher bits
            // are shifted out.
            return new FpValue(lValue << ExponentSize);
        }
        public static explicit operator FpValue(long lValue)
        {
            // The long is cut to int first, then shifted like an int.
            return (FpValue) (int) lValue;
        }
        public static explicit operator FpValue(ulong lValue)
        {
            return (FpValue)(int)lValue;
        }
        public static implicit operator FpValue(float lValue)
        {
            // Truncates toward zero: 0.1f gives raw 6553.
            return new FpValue((int) (one.m_RawValue*lValue));
        }
        public static explicit operator FpValue(double lValue)
        {
            return new FpValue((int)(one.m_RawValue * lValue));
        }

        // Binary Operators
        public static FpValue operator <<(FpValue lValue, int lAmount)
        {
            // Shifts act on the raw value, so << 1 doubles the number and >> 1 halves it, rounding
            // toward negative infinity.
            return new FpValue(lValue.m_RawValue << lAmount);
        }
        public static FpValue operator >>(FpValue lValue, int lAMount)
        {
            return new FpValue(lValue.m_RawValue >> lAMount);
        }

        // Why did we ever implement this anyway. People need to know their Fp1616 like the back of their hand.
        public override int GetHashCode()
        {
            return m_RawValue.GetHashCode();
        }

        public override string ToString()
        {
            // Prints the whole part of the magnitude, a '.', and at least one fractional digit, so
            // raw -98304 prints "-1.5" and raw 65536 prints "1.0".
            StringBuilder lBuilder = new StringBuilder();

            int lRaw = m_RawValue;
            if (lRaw < 0)
            {
                lRaw = -lRaw;
                // For MinValue, negation wraps back to the same int, so no '-' is added here; the
                // whole part -32768 then prints its own sign, giving "-32768.0".
                if (lRaw != m_RawValue)
                    lBuilder.Append('-');
            }

            lBuilder.Append(((int)new FpValue(lRaw)).ToString());

            lBuilder.Append('.');

            int lFrac = lRaw & 0xffff;
            // Each pass multiplies the low 16-bit fraction by ten, and the whole part of the
            // product (0 to 9) is the next digit; for example, fraction 32768 becomes 327680,
            // giving digit 5 and remainder 0. Ten has a factor of two, so each pass adds a
            // trailing zero bit, and the loop ends within 16 passes.
            do
            {
                FpValue lPart = new FpValue(lFrac);
                FpValue lDigit = lPart * ten;
                long lWhole = (long) lDigit;
                string lDigitStr = lWhole.ToString();
                lBuilder.Append(lDigitStr[0]);
                lFrac = lDigit.m_RawValue & 0xffff;
            } while (lFrac != 0);

            return lBuilder.ToString();
        }
        #endregion

        public int CompareTo(FpValue lOther)
        {
            // Returns the raw difference rather than -1 or 1, and 0 when the values are equal.
            if (this < lOther)
                return m_RawValue - lOther.m_RawValue;
            if (this > lOther)
                return m_RawValue - lOther.m_RawValue;
            return 0;
        }

        #region static stuff
        private static readonly char[] sValidChar = { '-', '.', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
        /// <summary>
        /// The value of one raw unit, 1/65536, used by the float and double conversions.
        /// </summary>
        private static readonly double grain = 1.0/(1 << ExponentSize);
        private static readonly float grainf = 1.0f/(1 << ExponentSize);

        /// <summary>
        /// MaxValue is just under 32768 and MinValue is exactly -32768.
        /// </summary>
        public static readonly FpValue MaxValue = new FpValue(0x7fffffff);
        public static readonly FpValue MinValue = new FpValue(unchecked((int)0x80000000));

        public static readonly FpValue zero = (FpValue)0;
        public static readonly FpValue one = (FpValue)1;
        public static readonly FpValue two = (FpValue)2;
        public static readonly FpValue three = (FpValue)3;
        public static readonly FpValue ten = (FpValue)10;
        /// <summary>
        /// These use the string constructor, which reads sValidChar, zero, one, ten, MaxValue and
        /// MinValue. Static readonly initializers run in textual order, so those fields must stay
        /// declared above, and twoPi and halfPi must stay below pi.
        /// </summary>
        public static readonly FpValue half = new FpValue("0.5");
        /// <summary>
        /// Parses to raw 205876, which is 196608 + 6553 + 2620 + 65 + 30, with the last digit
        /// adding nothing. twoPi then becomes raw 411752, and halfPi, multiplied by half's raw
        /// 32765, becomes raw 102928.
        /// </summary>
        public static readonly FpValue pi = new FpValue("3.14158");
        public static readonly FpValue twoPi = FpValue.pi * two;
        public static readonly FpValue halfPi = FpValue.pi * half;
        #endregion
    }
}
