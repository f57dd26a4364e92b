// Stand-in for UnityEngine (engine): GameObject, Component and Behaviour: the object hierarchy, the component lists,
// activation (with Awake/OnEnable/OnDisable sent as Unity does), tags, layers and SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Sphere = 0,
		Capsule = 1,
		Cylinder = 2,
		Cube = 3,
		Plane = 4,
		Quad = 5
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Asset;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.s_GameObjects.Add(this);
		}

		[JsonIgnore] public GameObject gameObject { get { return this; } }
		[JsonIgnore] public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any int is stored here with no range check, whereas Unity rejects a layer outside 0 to
		/// 31 with an error.
		/// </summary>
		[JsonIgnore] public int layer { get; set; }
		/// <summary>
		/// Any string is stored, and null becomes "Untagged". There is no check that the tag is
		/// defined, whereas Unity throws for a tag that is not defined.
		/// </summary>
		[JsonIgnore] public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		[JsonIgnore] public bool activeSelf { get { return m_ActiveSelf; } }

		/// <summary>The active scene for scene objects; an invalid scene for prefabs (assets).</summary>
		[JsonIgnore] public SceneManagement.Scene scene { get { return m_Asset ? default(SceneManagement.Scene) : SceneManagement.SceneManager.GetActiveScene(); } }

		[JsonIgnore]
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || m_Asset)
					return false;
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		/// <summary>
		/// This is a plain string comparison, so an undefined tag just gives false, whereas Unity
		/// also logs an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			Engine.ChangeActive(this, () => m_ActiveSelf = value);
		}

		/// <summary>
		/// Only a named object with its Transform is made here, whereas Unity also adds the mesh
		/// filter, renderer and collider for the shape.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }

		// ---- components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (c.GetType().Name == type || c.GetType().FullName == type)
					return c;
			return null;
		}

		public T[] GetComponents<T>() { return (T[])Engine.ToArray(Collect(typeof(T), false, false, true), typeof(T)); }

		public void GetComponents(Type type, List<Component> results)
		{
			results.Clear();
			foreach (Component c in Collect(type, false, false, true))
				results.Add(c);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in Collect(type, true, false, includeInactive))
				return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return (T[])Engine.ToArray(Collect(typeof(T), true, false, includeInactive), typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Engine.Components(Collect(type, true, false, includeInactive), type); }

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			foreach (Component c in Collect(type, false, true, false))
				return c;
			return null;
		}

		// Components of the type on this object and (children) its descendants depth first or (parents) its ancestors.
		internal IEnumerable<Component> Collect(Type type, bool children, bool parents, bool includeInactive)
		{
			if (parents)
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (includeInactive || t.m_GameObject.activeInHierarchy)
						foreach (Component c in t.m_GameObject.m_Components.ToArray())
							if (type.IsInstanceOfType(c))
								yield return c;
				yield break;
			}
			if (!includeInactive && children && !activeInHierarchy)
				yield break;
			foreach (Component c in m_Components.ToArray())
				if (type.IsInstanceOfType(c))
					yield return c;
			if (children)
				foreach (Transform child in m_Transform.m_Children.ToArray())
					foreach (Component c in child.m_GameObject.Collect(type, true, false, includeInactive))
						yield return c;
		}

		// ---- messages ----

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool lFound = Engine.SendMessageTo(this, methodName, value);
			if (!lFound && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool lFound = false;
			foreach (Transform t in m_Transform.SelfAndDescendants())
				if (t.m_GameObject.activeInHierarchy)
					lFound |= Engine.SendMessageTo(t.m_GameObject, methodName, parameter);
			if (!lFound && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- find ----

		/// <summary>An active object by name, or by path "a/b/c".</summary>
		public static GameObject Find(string name)
		{
			string[] lParts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.s_GameObjects.ToArray())
			{
				if (go.m_Name != lParts[lParts.Length - 1] || !go.activeInHierarchy)
					continue;
				Transform t = go.m_Transform;
				int i = lParts.Length - 1;
				while (i > 0 && t.m_Parent != null && t.m_Parent.m_GameObject.m_Name == lParts[i - 1])
				{
					t = t.m_Parent;
					i--;
				}
				if (i == 0 && (!name.StartsWith("/") || t.m_Parent == null))
					return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		[JsonIgnore] public GameObject gameObject { get { return m_GameObject; } }
		[JsonIgnore] public Transform transform { get { return m_GameObject?.m_Transform; } }

		public bool CompareTag(string tag) { return m_GameObject != null && m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject == null ? default(T) : m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject?.GetComponent(type); }
		public Component GetComponent(string type) { return m_GameObject?.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public void GetComponents(Type type, List<Component> results) { m_GameObject.GetComponents(type, results); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		[JsonIgnore]
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy && mb.m_Awoken)
					Engine.Send(mb, value ? Engine.Msg.OnEnable : Engine.Msg.OnDisable);
			}
		}

		[JsonIgnore] public bool isActiveAndEnabled { get { return m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}
}
