// Stand-in for UnityEngine (engine): Object, the base of every engine object, with Unity's null semantics,
// Instantiate (a copy of the serialized fields, as Unity does), Destroy (deferred to the end of the frame) and the Find family.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public class Object
	{
		static int s_NextId;
		internal string m_Name = "";
		internal bool m_Destroyed;
		HideFlags m_HideFlags;
		readonly int m_InstanceId = ++s_NextId;

		[JsonIgnore]
		public string name
		{
			get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		[JsonIgnore]
		public HideFlags hideFlags { get { return m_HideFlags; } set { m_HideFlags = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return m_InstanceId; }

		public override bool Equals(object other)
		{
			if (other is Object o)
				return this == o;
			return other == null && m_Destroyed;
		}

		internal static bool IsGone(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsGone(a), bn = IsGone(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsGone(o); }

		// ---- Instantiate ----

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, position, rotation); }

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsGone(obj))
				return;
			Engine.s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>Scene loads destroy nothing here, so there is nothing to keep.</summary>
		public static void DontDestroyOnLoad(Object target) { }

		// ---- Find ----

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.AllObjects(type, false))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type) { return (Object[])Engine.ToArray(Engine.AllObjects(type, false), type); }
	}

	/// <summary>Instantiate: copies what Unity would serialize (public and [SerializeField] fields; every field of the
	/// engine's own stand-in types), deep for arrays, lists and [Serializable] classes; references to objects inside the
	/// copied hierarchy point to their copies; other fields keep their constructor values.</summary>
	internal static class Cloner
	{
		static readonly object s_Skip = new object();
		static readonly Assembly s_Stubs = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsGone(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			var lMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject lSource = original as GameObject ?? (original as Component)?.m_GameObject;
			if (lSource == null)
			{
				Object lCopy = original is ScriptableObject ? ScriptableObject.Create(original.GetType(), false) : (Object)New(original.GetType());
				lCopy.m_Name = original.m_Name + "(Clone)";
				CopyFields(original, lCopy, lMap);
				if (lCopy is ScriptableObject so)
					so.SendCreated();
				return lCopy;
			}
			GameObject lRoot = CloneTree(lSource, lMap);
			lRoot.m_Name = lSource.m_Name + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in lMap)
				if (kv.Key is Component && !(kv.Key is Transform && kv.Key.GetType() == typeof(Transform)))
					CopyFields(kv.Key, kv.Value, lMap);
			Transform t = lRoot.m_Transform;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent != null && worldSpace)
			{
				// Only world position and rotation are kept here, and the local scale stays as
				// copied, whereas Unity also adjusts the local scale so the world scale stays as
				// near as it can under the new parent.
				t.position = lSource.m_Transform.position;
				t.rotation = lSource.m_Transform.rotation;
			}
			foreach (Transform d in t.SelfAndDescendants().ToArray())
				if (d.m_GameObject.activeInHierarchy)
					Engine.Activate(d.m_GameObject);
			return lMap[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject lGo = new GameObject(source.m_Name);
			map[source] = lGo;
			lGo.m_ActiveSelf = source.m_ActiveSelf;
			lGo.layer = source.layer;
			lGo.tag = source.tag;
			lGo.hideFlags = source.hideFlags;
			if (source.m_Transform.GetType() != typeof(Transform))
				Engine.ReplaceTransform(lGo, (Transform)New(source.m_Transform.GetType()));
			lGo.m_Transform.CopyLocal(source.m_Transform);
			map[source.m_Transform] = lGo.m_Transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component lCopy = (Component)New(c.GetType());
				if (lCopy is Behaviour b)
					b.m_Enabled = ((Behaviour)c).m_Enabled;
				Engine.Attach(lGo, lCopy);
				map[c] = lCopy;
			}
			foreach (Transform child in source.m_Transform.m_Children)
			{
				GameObject lChild = CloneTree(child.m_GameObject, map);
				lChild.m_Transform.m_Parent = lGo.m_Transform;
				lGo.m_Transform.m_Children.Add(lChild.m_Transform);
			}
			return lGo;
		}

		/// <summary>A new instance: the parameterless constructor, else the shortest one given default arguments.</summary>
		internal static object New(Type t)
		{
			if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null || t.IsValueType)
				return Activator.CreateInstance(t, true);
			foreach (ConstructorInfo c in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length))
				try
				{
					return c.Invoke(c.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
				}
				catch (TargetInvocationException)
				{
				}
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>A new component or asset of the type, its serialized fields filled; null, the constructor's exception
		/// logged, if the constructor throws.</summary>
		internal static object Create(Type type)
		{
			try
			{
				object o = Activator.CreateInstance(type, true);
				FillSerialized(o);
				return o;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// As Unity's serializer does for a new component or asset: serialized fields left null get
		/// an empty string, list, array or instance of their [Serializable] class (to depth 7).
		/// </summary>
		internal static void FillSerialized(object o, int depth = 0)
		{
			for (Type t = o.GetType(); t != null && !Engine.IsCoreBase(t) && t.Assembly != s_Stubs; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(o) != null)
						continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(string))
						v = "";
					else if (ft.IsArray && ft.GetArrayRank() == 1)
						v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						v = Activator.CreateInstance(ft);
					else if (ft == typeof(AnimationCurve) || ft == typeof(Gradient))
						v = Activator.CreateInstance(ft);
					else if (depth < 7 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != s_Stubs && (ft.Namespace == null || !ft.Namespace.StartsWith("System")) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						v = Activator.CreateInstance(ft, true);
						FillSerialized(v, depth + 1);
					}
					if (v != null)
						f.SetValue(o, v);
				}
			}
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = from.GetType(); t != null && !Engine.IsCoreBase(t); t = t.BaseType)
			{
				bool lStub = t.Assembly == s_Stubs;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || (!lStub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))))
						continue;
					object v = CopyValue(f.GetValue(from), map, depth, lStub);
					if (v != s_Skip)
						f.SetValue(to, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool stub)
		{
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out Object lCopy) ? lCopy : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
				return v;
			if (depth > 10 || v is Delegate)
				return s_Skip;
			if (v is Array a)
			{
				if (a.Rank != 1)
					return s_Skip;
				Array lArray = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), map, depth + 1, stub);
					if (e != s_Skip)
						lArray.SetValue(e, i);
				}
				return lArray;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList lList = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, map, depth + 1, stub);
					lList.Add(c == s_Skip ? null : c);
				}
				return lList;
			}
			if (t.Namespace != null && t.Namespace.StartsWith("System"))
			{
				if (t.IsValueType)
					return v;
				if (!stub || !t.IsGenericType || !(v is IEnumerable))
					return s_Skip;
				try
				{
					return Activator.CreateInstance(t, v);
				}
				catch (Exception)
				{
					return s_Skip;
				}
			}
			if (!t.IsValueType && !t.IsSerializable && t.Assembly != s_Stubs)
				return s_Skip;
			object lNew = t.IsValueType ? v : New(t);
			CopyFields(v, lNew, map, depth + 1);
			return lNew;
		}
	}
}
