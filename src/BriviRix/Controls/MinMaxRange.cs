using System;
using UnityEngine;

namespace BriviRix.Controls
{
	/// <summary>
	/// Limits a MinMaxRangeFloat or MinMaxRangeInt field to [min, max] in the inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class MinMaxRangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public MinMaxRangeAttribute(float lMin, float lMax)
		{
			min = lMin;
			max = lMax;
		}
	}

	/// <summary>
	/// A range of floats set in the inspector.
	/// </summary>
	[Serializable]
	public struct MinMaxRangeFloat
	{
		public float rangeStart;
		public float rangeEnd;
	}

	/// <summary>
	/// A range of ints set in the inspector.
	/// </summary>
	[Serializable]
	public struct MinMaxRangeInt
	{
		public int rangeStart;
		public int rangeEnd;
	}
}
