/*
 * Float helpers: wrapping an angle into [-180, 180] and easing between two values over real time.
 */
using UnityEngine;

public static class FuzzMath
{
	/// <summary>
	/// For example 370 becomes 10 and -190 becomes 170.
	/// </summary>
	public static float WrapAngle180(float lAngleIn)
	{
		while (lAngleIn < -180f)
		{
			lAngleIn = lAngleIn + 360;
		}

		while (lAngleIn > 180f)
		{
			lAngleIn = lAngleIn - 360f;
		}

		return lAngleIn;
	}

	/// <summary>
	/// Progress is elapsed real time times lScale; at 1 or more it returns lMax.
	/// </summary>
	public static float LerpTime(float lMin, float lMax, float lStartTime, float lScale)
	{
		if ((Time.realtimeSinceStartup - lStartTime) * lScale < 1f)
		{
			if (lMin > lMax)
			{
				return Mathf.Lerp(lMax, lMin, (1 - ((Time.realtimeSinceStartup - lStartTime) * lScale)));
			}
			return Mathf.Lerp(lMin, lMax, ((Time.realtimeSinceStartup - lStartTime) * lScale));
		}
		return lMax;
	}
}
