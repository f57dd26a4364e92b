// Stand-in for UnityEngine (engine): Mathf, the float maths helpers, with Unity's semantics.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = PI * 2f / 360f;
		public const float Rad2Deg = 1f / Deg2Rad;
		public static readonly float Epsilon = float.Epsilon;

		static Func<float> s_DeltaTime;

		/// <summary>Time.deltaTime of the engine loop, looked up by name so the maths needs no core type (0.02 without one).</summary>
		internal static float FrameDeltaTime
		{
			get
			{
				if (s_DeltaTime == null)
				{
					System.Reflection.PropertyInfo lProp = typeof(Mathf).Assembly.GetType("UnityEngine.Time")?.GetProperty("deltaTime");
					System.Reflection.FieldInfo lField = lProp == null ? typeof(Mathf).Assembly.GetType("UnityEngine.Time")?.GetField("deltaTime") : null;
					if (lProp != null)
						s_DeltaTime = () => (float)lProp.GetValue(null);
					else if (lField != null)
						s_DeltaTime = () => (float)lField.GetValue(null);
					else
						s_DeltaTime = () => 0.02f;
				}
				return s_DeltaTime();
			}
		}

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Acos(float f) { return (float)Math.Acos(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Exp(float power) { return (float)Math.Exp(power); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Log(float f) { return (float)Math.Log(f); }
		public static float Log10(float f) { return (float)Math.Log10(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Min(params float[] values)
		{
			if (values.Length == 0)
				return 0f;
			float lMin = values[0];
			for (int i = 1; i < values.Length; i++)
				if (values[i] < lMin)
					lMin = values[i];
			return lMin;
		}

		public static int Min(params int[] values)
		{
			if (values.Length == 0)
				return 0;
			int lMin = values[0];
			for (int i = 1; i < values.Length; i++)
				if (values[i] < lMin)
					lMin = values[i];
			return lMin;
		}

		public static float Max(params float[] values)
		{
			if (values.Length == 0)
				return 0f;
			float lMax = values[0];
			for (int i = 1; i < values.Length; i++)
				if (values[i] > lMax)
					lMax = values[i];
			return lMax;
		}

		public static int Max(params int[] values)
		{
			if (values.Length == 0)
				return 0;
			int lMax = values[0];
			for (int i = 1; i < values.Length; i++)
				if (values[i] > lMax)
					lMax = values[i];
			return lMax;
		}

		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
				value = min;
			else if (value > max)
				value = max;
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f)
				return 0f;
			return value > 1f ? 1f : value;
		}

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }

		public static float LerpAngle(float a, float b, float t)
		{
			float lDelta = Repeat(b - a, 360f);
			if (lDelta > 180f)
				lDelta -= 360f;
			return a + lDelta * Clamp01(t);
		}

		public static float InverseLerp(float a, float b, float value)
		{
			return a != b ? Clamp01((value - a) / (b - a)) : 0f;
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta)
				return target;
			return current + Sign(target - current) * maxDelta;
		}

		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			float lDelta = DeltaAngle(current, target);
			if (-maxDelta < lDelta && lDelta < maxDelta)
				return target;
			return MoveTowards(current, current + lDelta, maxDelta);
		}

		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, FrameDeltaTime);
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, FrameDeltaTime);
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float lOmega = 2f / smoothTime;
			float lX = lOmega * deltaTime;
			float lExp = 1f / (1f + lX + 0.48f * lX * lX + 0.235f * lX * lX * lX);
			float lChange = current - target;
			float lOriginalTo = target;
			float lMaxChange = maxSpeed * smoothTime;
			lChange = Clamp(lChange, -lMaxChange, lMaxChange);
			target = current - lChange;
			float lTemp = (currentVelocity + lOmega * lChange) * deltaTime;
			currentVelocity = (currentVelocity - lOmega * lTemp) * lExp;
			float lOutput = target + (lChange + lTemp) * lExp;
			if (lOriginalTo - current > 0f == lOutput > lOriginalTo)
			{
				lOutput = lOriginalTo;
				currentVelocity = (lOutput - lOriginalTo) / deltaTime;
			}
			return lOutput;
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
		{
			target = current + DeltaAngle(current, target);
			return SmoothDamp(current, target, ref currentVelocity, smoothTime);
		}

		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), Epsilon * 8f);
		}

		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}

		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Abs(t - length);
		}

		public static float DeltaAngle(float current, float target)
		{
			float lDelta = Repeat(target - current, 360f);
			if (lDelta > 180f)
				lDelta -= 360f;
			return lDelta;
		}

		public static bool IsPowerOfTwo(int value) { return value > 0 && (value & (value - 1)) == 0; }

		public static int NextPowerOfTwo(int value)
		{
			int lResult = 1;
			while (lResult < value && lResult > 0)
				lResult <<= 1;
			return lResult;
		}
	}
}
