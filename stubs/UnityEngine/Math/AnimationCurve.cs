// Stand-in for UnityEngine (engine): AnimationCurve, Keyframe and WrapMode; Evaluate is Hermite interpolation by the keys' tangents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	/// <summary>
	/// There are no weights or weighted mode, so every segment is evaluated as an unweighted
	/// Hermite curve, unlike Unity's Keyframe, which supports weighted tangents.
	/// </summary>
	public struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
			tangentMode = 0;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
		public int tangentMode { get; set; }
	}

	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve()
		{
		}

		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int AddKey(Keyframe key)
		{
			int lIndex = 0;
			while (lIndex < m_Keys.Count && m_Keys[lIndex].time < key.time)
				lIndex++;
			if (lIndex < m_Keys.Count && m_Keys[lIndex].time == key.time)
				return -1;
			m_Keys.Insert(lIndex, key);
			return lIndex;
		}

		public float Evaluate(float time)
		{
			int lCount = m_Keys.Count;
			if (lCount == 0)
				return 0f;
			if (lCount == 1)
				return m_Keys[0].value;
			float lFirst = m_Keys[0].time;
			float lLast = m_Keys[lCount - 1].time;
			float lSpan = lLast - lFirst;
			if (time < lFirst || time > lLast)
			{
				WrapMode lMode = time < lFirst ? preWrapMode : postWrapMode;
				if (lMode == WrapMode.Loop && lSpan > 0f)
					time = lFirst + Mathf.Repeat(time - lFirst, lSpan);
				else if (lMode == WrapMode.PingPong && lSpan > 0f)
					time = lFirst + Mathf.PingPong(time - lFirst, lSpan);
				else
					return time < lFirst ? m_Keys[0].value : m_Keys[lCount - 1].value;
			}
			int i = 0;
			while (i < lCount - 2 && time > m_Keys[i + 1].time)
				i++;
			Keyframe lA = m_Keys[i];
			Keyframe lB = m_Keys[i + 1];
			float lDt = lB.time - lA.time;
			if (lDt <= 0f)
				return lB.value;
			if (float.IsInfinity(lA.outTangent) || float.IsInfinity(lB.inTangent))
				return time < lB.time ? lA.value : lB.value;
			float t = (time - lA.time) / lDt;
			float t2 = t * t;
			float t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * lA.value + (t3 - 2f * t2 + t) * lA.outTangent * lDt + (-2f * t3 + 3f * t2) * lB.value + (t3 - t2) * lB.inTangent * lDt;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			if (timeStart == timeEnd)
				return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float lSlope = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, lSlope), new Keyframe(timeEnd, valueEnd, lSlope, 0f));
		}
	}
}
