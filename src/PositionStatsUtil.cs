/*
 * Rebuilds a Unity AnimationCurve from JSON by reading the array at m_StatsManager.m_Curve.keys
 * and adding each entry in order as a Keyframe.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class PositionStatsUtil
{
	public static AnimationCurve ReconstructAnimationCurve(string lJson)
	{
		JObject jObject = JObject.Parse(lJson);
		JToken[] keyframeTokens = jObject["m_StatsManager"]["m_Curve"]["keys"].Children().ToList().ToArray();
		AnimationCurve animationCurve = new AnimationCurve();
		foreach (JToken jToken in keyframeTokens)
		{
			Keyframe keyframe = jToken.ToObject<Keyframe>();
			animationCurve.AddKey(keyframe);
		}
		return animationCurve;
	}
}
