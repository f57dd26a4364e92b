// Stand-in for UnityEngine (engine): ScriptableObject, TextAsset, Resources (assets loaded from files under a Resources
// root folder, or registered by the host) and JsonUtility (handed on to Newtonsoft.Json with Unity's field rules).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject() { }

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type) { return Create(type, true); }

		internal static ScriptableObject Create(Type type, bool sendMessages)
		{
			if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				Debug.LogError("Instance of " + type + " couldn't be created.");
				return null;
			}
			ScriptableObject so = (ScriptableObject)Cloner.Create(type);
			if (so == null)
				return null;
			Engine.s_ScriptableObjects.Add(so);
			if (sendMessages)
				so.SendCreated();
			return so;
		}

		/// <summary>Awake then OnEnable, as for a created or loaded asset.</summary>
		internal void SendCreated()
		{
			foreach (string lName in new[] { "Awake", "OnEnable" })
				if (Engine.FindMethod(GetType(), lName, 0) is MethodInfo m && !m_Destroyed)
					Engine.Invoke(m, this, null);
		}
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes;

		public TextAsset() : this("") { }

		public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }

		internal TextAsset(byte[] bytes, string name)
		{
			m_Bytes = bytes;
			m_Name = name;
		}

		public string text
		{
			get
			{
				int lStart = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(m_Bytes, lStart, m_Bytes.Length - lStart);
			}
		}

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] s_ArtTypes = { "Texture", "Texture2D", "AudioClip", "Material", "Font", "Mesh", "Shader" };
		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		/// <summary>The folder the data files are loaded from (env UNITY_RESOURCES_PATH, else [app folder]/Resources).</summary>
		public static string Root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Registers an asset (a prefab, a texture...) under a path, for Load. A GameObject becomes a prefab (Engine.MakePrefab).</summary>
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go)
				Engine.MakePrefab(go);
			s_Registered[path] = asset;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type lType = systemTypeInstance ?? typeof(Object);
			if (s_Registered.TryGetValue(path, out Object lReg) && lReg)
			{
				if (lType.IsInstanceOfType(lReg))
					return lReg;
				if (lReg is GameObject go && typeof(Component).IsAssignableFrom(lType))
					return go.GetComponent(lType);
			}
			if (s_Cache.TryGetValue(path, out Object lCached) && lCached && lType.IsInstanceOfType(lCached))
				return lCached;
			Object lAsset = LoadFile(path, lType);
			if (lAsset != null)
				s_Cache[path] = lAsset;
			return lAsset;
		}

		static Object LoadFile(string path, Type type)
		{
			string lBase = Path.Combine(Root, path);
			string lName = Path.GetFileName(path);
			if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
			{
				string lFile = lBase + ".asset.json";
				if (File.Exists(lFile))
				{
					string lJson = File.ReadAllText(lFile);
					Type lSoType = type;
					if (type.IsAbstract || type == typeof(ScriptableObject) || type == typeof(Object))
						lSoType = (JObject.Parse(lJson)["$type"] as JValue)?.Value is string lTypeName ? FindType(lTypeName) : null;
					if (lSoType != null && type.IsAssignableFrom(lSoType))
					{
						ScriptableObject so = ScriptableObject.Create(lSoType, false);
						so.name = lName;
						JsonUtility.FromJsonOverwrite(lJson, so);
						so.SendCreated();
						return so;
					}
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string lExt in s_TextExtensions)
					if (File.Exists(lBase + lExt))
						return new TextAsset(File.ReadAllBytes(lBase + lExt), lName);
			// Asking for a Texture, Texture2D, AudioClip, Material, Font, Mesh or Shader always
			// yields a new, blank object named after the last part of the path, even when no file
			// exists there. Unity, by contrast, returns null for a path with no asset. Since a
			// non-null result is cached, later loads of that path return the same blank object.
			if (type != typeof(Object) && type.Namespace == "UnityEngine" && Array.IndexOf(s_ArtTypes, type.Name) >= 0 && !type.IsAbstract)
				return Blank(type, lName);
			return null;
		}

		static Object Blank(Type type, string name)
		{
			Object o = (Object)Cloner.New(type);
			o.name = name;
			return o;
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.m_OnDone = () => r.m_Asset = Load(path, type);
			return r;
		}

		public static T GetBuiltinResource<T>(string path) where T : Object { return (T)GetBuiltinResource(typeof(T), path); }

		/// <summary>
		/// In this stub, any type and any path yield a fresh, blank object named after the path,
		/// and nothing is cached, so every call creates a new one. Unity gives only its own
		/// built-in assets.
		/// </summary>
		public static Object GetBuiltinResource(Type type, string path) { return Blank(type, path); }

		/// <summary>
		/// Here this only removes the asset from the load cache. The object is untouched, and the
		/// next Load of its path reads the file again and returns a new instance. Registered assets
		/// stay registered.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { Forget(assetToUnload); }

		public static Object[] FindObjectsOfTypeAll(Type type) { return (Object[])Engine.ToArray(Engine.AllObjects(type, true), type); }

		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

		internal static IEnumerable<Object> Loaded()
		{
			foreach (Object o in s_Registered.Values)
				yield return o;
			foreach (Object o in s_Cache.Values)
				yield return o;
		}

		internal static void Forget(Object asset)
		{
			foreach (var kv in new List<KeyValuePair<string, Object>>(s_Cache))
				if (ReferenceEquals(kv.Value, asset))
					s_Cache.Remove(kv.Key);
		}

		internal static void Clear()
		{
			s_Registered.Clear();
			s_Cache.Clear();
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null)
					return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				try
				{
					foreach (Type t in a.GetTypes())
						if (t.Name == name)
							return t;
				}
				catch (ReflectionTypeLoadException)
				{
				}
			return null;
		}
	}

	public static class JsonUtility
	{
		/// <summary>Unity's rules: fields only, public or [SerializeField], not [NonSerialized]; engine object references left out,
		/// except assets (ScriptableObjects), which a file holds inline as it does arrays of them.</summary>
		class UnityContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var lMembers = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					lMembers.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
							&& (!typeof(Object).IsAssignableFrom(f.FieldType) || typeof(ScriptableObject).IsAssignableFrom(f.FieldType)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
				return lMembers;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				p.Ignored = false;
				return p;
			}
		}

		static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore
		};

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
			object o = JsonConvert.DeserializeObject(json, type, s_Settings);
			(o as ISerializationCallbackReceiver)?.OnAfterDeserialize();
			return o;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json))
				return;
			JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
			(objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}
	}
}
