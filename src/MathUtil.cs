using UnityEngine;

/// <summary>
/// Float comparisons with a tolerance, and easing.
/// </summary>
public static class MathUtil
{
	public const float EPSILON = 0.0001f;

	public static bool FloatEqual(float lA, float lB)
	{
		return Mathf.Abs(lA - lB) < EPSILON;
	}

	/// <summary>
	/// Eases in and out from lFrom to lTo as lT goes from 0 to 1.
	/// </summary>
	public static float CosineLerp(float lFrom, float lTo, float lT)
	{
		float lEased = (1f - Mathf.Cos(lT * Mathf.PI)) * 0.5f;
		return lFrom + (lTo - lFrom) * lEased;
	}
}
