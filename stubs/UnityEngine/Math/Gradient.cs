// Stand-in for UnityEngine (engine): Gradient with its colour and alpha keys, evaluated as Unity blends them.
using System;

namespace UnityEngine
{
	public enum GradientMode
	{
		Blend = 0,
		Fixed = 1
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	public class Gradient
	{
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public GradientMode mode { get; set; }

		/// <summary>The colour keys sorted by time (a copy).</summary>
		public GradientColorKey[] colorKeys
		{
			get { return (GradientColorKey[])m_ColorKeys.Clone(); }
			set { m_ColorKeys = Sorted(value, k => k.time); }
		}

		public GradientAlphaKey[] alphaKeys
		{
			get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
			set { m_AlphaKeys = Sorted(value, k => k.time); }
		}

		static T[] Sorted<T>(T[] keys, Func<T, float> time)
		{
			T[] lKeys = keys == null ? new T[0] : (T[])keys.Clone();
			float[] lTimes = Array.ConvertAll(lKeys, k => time(k));
			Array.Sort(lTimes, lKeys);
			return lKeys;
		}

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		public Color Evaluate(float time)
		{
			Color lColor = Color.white;
			if (m_ColorKeys.Length > 0)
			{
				float lT;
				int i = Find(time, Array.ConvertAll(m_ColorKeys, k => k.time), out lT);
				lColor = Color.Lerp(m_ColorKeys[i].color, m_ColorKeys[Math.Min(i + 1, m_ColorKeys.Length - 1)].color, lT);
			}
			if (m_AlphaKeys.Length > 0)
			{
				float lT;
				int i = Find(time, Array.ConvertAll(m_AlphaKeys, k => k.time), out lT);
				lColor.a = Mathf.Lerp(m_AlphaKeys[i].alpha, m_AlphaKeys[Math.Min(i + 1, m_AlphaKeys.Length - 1)].alpha, lT);
			}
			else
				lColor.a = 1f;
			return lColor;
		}

		/// <summary>The key to blend from and the fraction towards the next one; in Fixed mode each key holds up to its own time.</summary>
		int Find(float time, float[] times, out float fraction)
		{
			fraction = 0f;
			int lLast = times.Length - 1;
			if (mode == GradientMode.Fixed)
			{
				for (int k = 0; k < lLast; k++)
					if (times[k] >= time)
						return k;
				return lLast;
			}
			if (time <= times[0])
				return 0;
			for (int k = 0; k < lLast; k++)
			{
				if (time <= times[k + 1])
				{
					float lSpan = times[k + 1] - times[k];
					fraction = lSpan > 0f ? (time - times[k]) / lSpan : 1f;
					return k;
				}
			}
			return lLast;
		}
	}
}
