/*
 * Pins the exact raw integers of the fixed-point types, so any change to their arithmetic fails
 * the test. The values use 16 fractional bits, where 1.0 is 65536: 3 is 196608 and 5 is 327680.
 */
using System;
using BriviRix.FixedMath;
using Xunit;

public class FixedMathTests
{
	[Fact]
	public void ParseAndArithmeticGiveFixedRawValues()
	{
		FpValue a = new FpValue("1.5"), b = new FpValue("-2.25");
		Assert.Equal(98301, a.rawValue);
		Assert.Equal(-147453, b.rawValue);
		Assert.Equal(809036, new FpValue("12.345").rawValue);
		// -32768 × 65536 is exactly int.MinValue. 32768 would overflow, and it throws below.
		Assert.Equal(int.MinValue, new FpValue("-32768").rawValue);
		Assert.Equal(-221173, (a * b).rawValue);
		Assert.Equal(-43690, (a / b).rawValue);
		Assert.Equal(-49152, (a + b).rawValue);
		Assert.Equal(245754, (a - b).rawValue);
		Assert.Equal(-49152, (b % a).rawValue);
		// Dividing by zero gives 0 instead of throwing.
		Assert.Equal(0, (a / FpValue.zero).rawValue);
		// The cast floors, so -2.25 becomes -3, not -2.
		Assert.Equal(-3, (int)b);
		// ToString prints the raw value exactly: -147453 / 65536 = -2.2499542236328125.
		Assert.Equal("-2.2499542236328125", b.ToString());

		Assert.Throws<ArgumentOutOfRangeException>(() => new FpValue("32768"));
		Assert.Throws<ArgumentException>(() => new FpValue("1-2"));
		Assert.Throws<ArgumentException>(() => new FpValue("1e3"));
		Assert.Throws<ArgumentException>(() => new FpValue(""));
		// Xunit's Throws needs the exact type, so these two inputs raise a plain Exception and not
		// ArgumentException.
		Assert.Throws<Exception>(() => new FpValue("1.2.3"));
		Assert.Throws<Exception>(() => new FpValue(".5"));
	}

	[Fact]
	public void VectorsSqrtAndSinGiveFixedRawValues()
	{
		FpVector2 v = new FpVector2((FpValue)3, (FpValue)4), w = new FpVector2(new FpValue("1.5"), new FpValue("-2.25"));
		Assert.Equal(327680, v.magnitude.rawValue);
		Assert.Equal("(39321, 52428)", v.normalized.ToRawString());
		Assert.Equal(FpVector2.zero, FpVector2.zero.normalized);
		Assert.Equal(-294909, FpVector2.Dot(v, w).rawValue);
		Assert.Equal(-835563, FpVector2.Cross(v, w).rawValue);
		Assert.Equal("(147459, 57364)", FpVector2.Lerp(v, w, FpValue.half).ToRawString());
		Assert.Equal("(294903, 393204)", (v * w.x).ToRawString());
		Assert.Equal(177215, w.magnitude.rawValue);

		Assert.Equal(92681, FpMath.Sqrt(2).rawValue);
		Assert.Equal(196608, FpMath.Sqrt(9).rawValue);
		// A negative input gives 0.
		Assert.Equal(0, FpMath.Sqrt(-4).rawValue);
		// 55146 / 65536 ≈ 0.8415, the sine of one radian, and the negative angle gives the exact
		// negation.
		Assert.Equal(55146, FpMath.Sin(1).rawValue);
		Assert.Equal(-55146, FpMath.Sin(-1).rawValue);
		Assert.Equal(65512, FpMath.Cos(0).rawValue);
		// Near pi and past it the series is only used on the folded angle.
		Assert.Equal(0, FpMath.Sin(FpValue.pi).rawValue);
		Assert.Equal(-35682, FpMath.Sin(10).rawValue);
		Assert.Equal(9237, FpMath.Sin(3).rawValue);
	}
}
