// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt, ObscuredFloat and ObscuredVector2
// keep their value XORed with a random key in memory and convert to and from the plain type implicitly, as the game
// uses them.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	internal static class ObscuredKey
	{
		private static readonly System.Random s_Random = new System.Random();

		public static int Next()
		{
			lock (s_Random)
			{
				return s_Random.Next(int.MinValue, int.MaxValue);
			}
		}
	}

	/// <summary>
	/// Nothing here checks for tampering. Anti-Cheat Toolkit's obscured types can report a changed
	/// value to its ObscuredCheatingDetector.
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		private int m_Key;
		private int m_Hidden;

		private ObscuredInt(int value)
		{
			m_Key = ObscuredKey.Next();
			m_Hidden = value ^ m_Key;
		}

		private int Value { get { return m_Hidden ^ m_Key; } }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Value; }

		public bool Equals(ObscuredInt other) { return Value == other.Value; }
		public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
		public override int GetHashCode() { return Value.GetHashCode(); }
		public override string ToString() { return Value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
	{
		private int m_Key;
		private int m_Hidden;

		private ObscuredFloat(float value)
		{
			m_Key = ObscuredKey.Next();
			m_Hidden = BitConverter.SingleToInt32Bits(value) ^ m_Key;
		}

		private float Value { get { return BitConverter.Int32BitsToSingle(m_Hidden ^ m_Key); } }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.Value; }

		public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
		public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
		public override int GetHashCode() { return Value.GetHashCode(); }
		public override string ToString() { return Value.ToString(); }
		public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
	}

	[Serializable]
	public struct ObscuredVector2 : IEquatable<ObscuredVector2>
	{
		private ObscuredFloat m_X;
		private ObscuredFloat m_Y;

		private ObscuredVector2(Vector2 value)
		{
			m_X = value.x;
			m_Y = value.y;
		}

		public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value); }
		public static implicit operator Vector2(ObscuredVector2 value) { return new Vector2(value.m_X, value.m_Y); }

		public bool Equals(ObscuredVector2 other) { return ((Vector2)this).Equals((Vector2)other); }
		public override bool Equals(object obj) { return obj is ObscuredVector2 && Equals((ObscuredVector2)obj); }
		public override int GetHashCode() { return ((Vector2)this).GetHashCode(); }
		public override string ToString() { return ((Vector2)this).ToString(); }
	}
}
