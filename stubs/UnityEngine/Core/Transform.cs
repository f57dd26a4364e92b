// Stand-in for UnityEngine (engine): Transform and RectTransform: the parent/child hierarchy and the real
// local/world maths (position, rotation and scale composed through the parents).
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		internal void CopyLocal(Transform from)
		{
			m_LocalPosition = from.m_LocalPosition;
			m_LocalRotation = from.m_LocalRotation;
			m_LocalScale = from.m_LocalScale;
		}

		// ---- hierarchy ----

		[JsonIgnore]
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
				return;
			for (Transform t = parent; t != null; t = t.m_Parent)
				if (t == this)
					return;
			Vector3 lPos = position;
			Quaternion lRot = rotation;
			Vector3 lScale = lossyScale;
			Engine.ChangeActive(m_GameObject, () =>
			{
				m_Parent?.m_Children.Remove(this);
				m_Parent = parent;
				parent?.m_Children.Add(this);
			});
			if (worldPositionStays)
			{
				position = lPos;
				rotation = lRot;
				Vector3 lParentScale = parent != null ? parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(lScale.x, lParentScale.x), Div(lScale.y, lParentScale.y), Div(lScale.z, lParentScale.z));
			}
		}

		[JsonIgnore] public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		[JsonIgnore] public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		/// <summary>A child (active or not) by name or by path "a/b".</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string lPart in n.Split('/'))
			{
				Transform lNext = null;
				if (lPart == "..")
					lNext = t.m_Parent;
				else
					foreach (Transform c in t.m_Children)
						if (c.m_GameObject.m_Name == lPart)
						{
							lNext = c;
							break;
						}
				if (lNext == null)
					return null;
				t = lNext;
			}
			return t;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t == parent)
					return true;
			return false;
		}

		/// <summary>
		/// A transform without a parent always reports 0 in this stub, unlike Unity, which gives a
		/// root object's index among the scene's root objects.
		/// </summary>
		public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null)
				return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
		}

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform c in m_Children.ToArray())
				foreach (Transform d in c.SelfAndDescendants())
					yield return d;
		}

		// ---- local and world values ----

		[JsonIgnore] public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		[JsonIgnore] public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		[JsonIgnore] public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		[JsonIgnore]
		public Vector3 position
		{
			get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		[JsonIgnore]
		public Quaternion rotation
		{
			get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}

		[JsonIgnore] public Vector3 lossyScale { get { return m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale; } }

		[JsonIgnore] public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		[JsonIgnore] public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		[JsonIgnore] public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		[JsonIgnore] public Vector3 right { get { return rotation * Vector3.right; } }

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent != null ? m_Parent.TransformPoint(v) : v;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null)
				p = m_Parent.InverseTransformPoint(p);
			return InverseScale(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 TransformVector(Vector3 v)
		{
			Vector3 r = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
			return m_Parent != null ? m_Parent.TransformVector(r) : r;
		}

		Vector3 InverseScale(Vector3 v) { return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z)); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// ---- moves ----

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) { ApplyRotation(Quaternion.Euler(eulers), relativeTo); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo); }

		void ApplyRotation(Quaternion q, Space relativeTo)
		{
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * q;
			else
				rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 lDir = worldPosition - position;
			if (lDir.x != 0f || lDir.y != 0f || lDir.z != 0f)
				rotation = Quaternion.LookRotation(lDir, worldUp);
		}
	}

	/// <summary>
	/// This RectTransform adds nothing to Transform. Unity's RectTransform also has rect,
	/// anchorMin/anchorMax, pivot and sizeDelta, none of which exist here.
	/// </summary>
	public sealed class RectTransform : Transform
	{
	}
}
