// Stand-in for UnityEngine (engine): Quaternion, rotations with Unity's conventions (Euler order Z, X, Y; left-handed).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public const float kEpsilon = 1E-06f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion Normalize(Quaternion q)
		{
			float lMag = (float)Math.Sqrt(Dot(q, q));
			if (lMag < Mathf.Epsilon)
				return identity;
			return new Quaternion(q.x / lMag, q.y / lMag, q.z / lMag, q.w / lMag);
		}

		/// <summary>The rotation as Euler angles in degrees, each in [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				float lR12 = 2f * (q.y * q.z - q.w * q.x);
				float lX, lY, lZ;
				if (Math.Abs(lR12) < 0.9999995f)
				{
					lX = (float)Math.Asin(-lR12);
					lY = (float)Math.Atan2(2f * (q.x * q.z + q.w * q.y), 1f - 2f * (q.x * q.x + q.y * q.y));
					lZ = (float)Math.Atan2(2f * (q.x * q.y + q.w * q.z), 1f - 2f * (q.x * q.x + q.z * q.z));
				}
				else
				{
					lX = lR12 < 0f ? Mathf.PI * 0.5f : -Mathf.PI * 0.5f;
					lY = (float)Math.Atan2(-2f * (q.x * q.z - q.w * q.y), 1f - 2f * (q.y * q.y + q.z * q.z));
					lZ = 0f;
				}
				return new Vector3(WrapDegrees(lX * Mathf.Rad2Deg), WrapDegrees(lY * Mathf.Rad2Deg), WrapDegrees(lZ * Mathf.Rad2Deg));
			}
			set
			{
				this = Euler(value);
			}
		}

		static float WrapDegrees(float angle)
		{
			angle = angle % 360f;
			if (angle < 0f)
				angle += 360f;
			return angle >= 360f ? 0f : angle + 0f;
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 lAxis = axis.normalized;
			if (lAxis.sqrMagnitude < Vector3.kEpsilon)
				return identity;
			float lHalf = angle * Mathf.Deg2Rad * 0.5f;
			float lSin = (float)Math.Sin(lHalf);
			return new Quaternion(lAxis.x * lSin, lAxis.y * lSin, lAxis.z * lSin, (float)Math.Cos(lHalf));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 lZ = forward.normalized;
			// A zero forward gives identity here without any log, whereas Unity also returns
			// identity but logs a "Look rotation viewing vector is zero" message.
			if (lZ == Vector3.zero)
				return identity;
			Vector3 lX = Vector3.Cross(upwards, lZ);
			if (lX.sqrMagnitude < Vector3.kEpsilon * Vector3.kEpsilon)
				return FromToRotation(Vector3.forward, lZ);
			lX.Normalize();
			Vector3 lY = Vector3.Cross(lZ, lX);
			return FromAxes(lX, lY, lZ);
		}

		/// <summary>The rotation whose matrix has the given orthonormal columns.</summary>
		internal static Quaternion FromAxes(Vector3 lX, Vector3 lY, Vector3 lZ)
		{
			float lTrace = lX.x + lY.y + lZ.z;
			Quaternion q;
			if (lTrace > 0f)
			{
				float s = (float)Math.Sqrt(lTrace + 1f) * 2f;
				q = new Quaternion((lY.z - lZ.y) / s, (lZ.x - lX.z) / s, (lX.y - lY.x) / s, 0.25f * s);
			}
			else if (lX.x > lY.y && lX.x > lZ.z)
			{
				float s = (float)Math.Sqrt(1f + lX.x - lY.y - lZ.z) * 2f;
				q = new Quaternion(0.25f * s, (lY.x + lX.y) / s, (lZ.x + lX.z) / s, (lY.z - lZ.y) / s);
			}
			else if (lY.y > lZ.z)
			{
				float s = (float)Math.Sqrt(1f + lY.y - lX.x - lZ.z) * 2f;
				q = new Quaternion((lY.x + lX.y) / s, 0.25f * s, (lZ.y + lY.z) / s, (lZ.x - lX.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + lZ.z - lX.x - lY.y) * 2f;
				q = new Quaternion((lZ.x + lX.z) / s, (lZ.y + lY.z) / s, 0.25f * s, (lX.y - lY.x) / s);
			}
			return Normalize(q);
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 lFrom = fromDirection.normalized;
			Vector3 lTo = toDirection.normalized;
			if (lFrom == Vector3.zero || lTo == Vector3.zero)
				return identity;
			float lDot = Vector3.Dot(lFrom, lTo);
			if (lDot < -0.999999f)
			{
				Vector3 lAxis = Vector3.Cross(Vector3.right, lFrom);
				if (lAxis.sqrMagnitude < 1E-06f)
					lAxis = Vector3.Cross(Vector3.up, lFrom);
				return AngleAxis(180f, lAxis);
			}
			Vector3 lCross = Vector3.Cross(lFrom, lTo);
			return Normalize(new Quaternion(lCross.x, lCross.y, lCross.z, 1f + lDot));
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Inverse(Quaternion rotation)
		{
			float lSqr = Dot(rotation, rotation);
			if (lSqr < Mathf.Epsilon)
				return identity;
			return new Quaternion(-rotation.x / lSqr, -rotation.y / lSqr, -rotation.z / lSqr, rotation.w / lSqr);
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0f)
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float lX2 = rotation.x * 2f;
			float lY2 = rotation.y * 2f;
			float lZ2 = rotation.z * 2f;
			float lXX = rotation.x * lX2;
			float lYY = rotation.y * lY2;
			float lZZ = rotation.z * lZ2;
			float lXY = rotation.x * lY2;
			float lXZ = rotation.x * lZ2;
			float lYZ = rotation.y * lZ2;
			float lWX = rotation.w * lX2;
			float lWY = rotation.w * lY2;
			float lWZ = rotation.w * lZ2;
			return new Vector3(
				(1f - (lYY + lZZ)) * point.x + (lXY - lWZ) * point.y + (lXZ + lWY) * point.z,
				(lXY + lWZ) * point.x + (1f - (lXX + lZZ)) * point.y + (lYZ - lWX) * point.z,
				(lXZ - lWY) * point.x + (lYZ + lWX) * point.y + (1f - (lXX + lYY)) * point.z);
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 1f - kEpsilon; }
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
		public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString() { return ToString("F1"); }

		public string ToString(string format)
		{
			return "(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture) + ", " + z.ToString(format, CultureInfo.InvariantCulture) + ", " + w.ToString(format, CultureInfo.InvariantCulture) + ")";
		}
	}
}
