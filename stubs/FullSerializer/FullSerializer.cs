// Stand-in for FullSerializer (outside library): fsSerializer, fsData, fsResult, fsJsonParser,
// fsJsonPrinter and [fsProperty], as the tree calls them. Newtonsoft.Json does the work, told to
// follow FullSerializer's rules: public fields, [SerializeField]/[fsProperty] fields and auto
// properties are written, enums by name, and "$type" (the type's full name) marks an object whose
// class is not the declared one. A root object whose class derives from another class carries
// "$type" too, so that a reader asking for the base type gets the same class back.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
	/// <summary>
	/// Serialises the field or property it marks, under the given name if one is given.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class fsPropertyAttribute : Attribute
	{
		public string Name;

		public fsPropertyAttribute() : this(null)
		{
		}

		public fsPropertyAttribute(string name)
		{
			Name = name;
		}
	}

	public struct fsResult
	{
		private string m_Error;

		public static readonly fsResult Success = new fsResult();

		public static fsResult Fail(string lMessage)
		{
			return new fsResult { m_Error = lMessage ?? "failed" };
		}

		public bool Succeeded { get { return m_Error == null; } }

		/// <summary>
		/// Throws if the operation failed (this stand-in reports no warnings).
		/// </summary>
		public fsResult AssertSuccessWithoutWarnings()
		{
			if (m_Error != null)
			{
				throw new Exception(m_Error);
			}
			return this;
		}
	}

	/// <summary>
	/// A parsed JSON value.
	/// </summary>
	public sealed class fsData
	{
		internal readonly JToken m_Token;

		internal fsData(JToken lToken)
		{
			m_Token = lToken ?? JValue.CreateNull();
		}

		public override string ToString()
		{
			return fsJsonPrinter.CompressedJson(this);
		}
	}

	public static class fsJsonParser
	{
		/// <summary>
		/// Parses JSON text; throws on text that is not JSON.
		/// </summary>
		public static fsData Parse(string input)
		{
			JsonTextReader lReader = new JsonTextReader(new StringReader(input));
			lReader.DateParseHandling = DateParseHandling.None;
			lReader.FloatParseHandling = FloatParseHandling.Double;
			return new fsData(JToken.ReadFrom(lReader));
		}
	}

	public static class fsJsonPrinter
	{
		public static string CompressedJson(fsData data)
		{
			return data.m_Token.ToString(Formatting.None);
		}
	}

	public class fsSerializer
	{
		private readonly JsonSerializer m_Json;

		public fsSerializer()
		{
			m_Json = JsonSerializer.Create(new JsonSerializerSettings
			{
				ContractResolver = new fsContractResolver(),
				SerializationBinder = new fsTypeBinder(),
				TypeNameHandling = TypeNameHandling.Auto,
				MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
				DateParseHandling = DateParseHandling.None,
				FloatParseHandling = FloatParseHandling.Double,
				Converters = new List<JsonConverter> { new StringEnumConverter() }
			});
		}

		public fsResult TrySerialize(Type storageType, object instance, out fsData data)
		{
			data = null;
			try
			{
				JTokenWriter lWriter = new JTokenWriter();
				m_Json.Serialize(lWriter, instance, RootType(storageType, instance));
				data = new fsData(lWriter.Token);
				return fsResult.Success;
			}
			catch (Exception e)
			{
				return fsResult.Fail(e.Message);
			}
		}

		public fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			object lResult = instance;
			fsResult lStatus = TryDeserialize(data, typeof(T), ref lResult);
			if (lStatus.Succeeded)
			{
				instance = (T)lResult;
			}
			return lStatus;
		}

		/// <summary>
		/// Fills result if it is an object already made, otherwise makes a new one of storageType
		/// (or of the class named by "$type").
		/// </summary>
		public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
		{
			try
			{
				JToken lToken = data.m_Token;
				if (result != null && !result.GetType().IsValueType && lToken.Type == JTokenType.Object && lToken["$type"] == null)
				{
					using (JsonReader lReader = lToken.CreateReader())
					{
						m_Json.Populate(lReader, result);
					}
				}
				else
				{
					result = lToken.ToObject(storageType, m_Json);
				}
				return fsResult.Success;
			}
			catch (Exception e)
			{
				return fsResult.Fail(e.Message);
			}
		}

		/// <summary>
		/// typeof(object) makes Newtonsoft write "$type" at the root.
		/// </summary>
		private static Type RootType(Type lStorageType, object lInstance)
		{
			if (lInstance == null)
			{
				return lStorageType;
			}
			Type lType = lInstance.GetType();
			bool lDerived = lType.IsClass && lType.BaseType != typeof(object) && !(lInstance is IEnumerable);
			return (lType != lStorageType || lDerived) ? typeof(object) : lStorageType;
		}
	}

	/// <summary>
	/// Picks the members FullSerializer writes and names them by [fsProperty].
	/// </summary>
	internal sealed class fsContractResolver : DefaultContractResolver
	{
		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			List<MemberInfo> lMembers = new List<MemberInfo>();
			HashSet<string> lNames = new HashSet<string>();
			const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type lType = objectType; lType != null && lType != typeof(object); lType = lType.BaseType)
			{
				foreach (FieldInfo lField in lType.GetFields(FLAGS))
				{
					bool lMarked = HasAttribute(lField, "SerializeField") || lField.IsDefined(typeof(fsPropertyAttribute), true);
					if ((lField.IsPublic || lMarked) && !lField.IsDefined(typeof(CompilerGeneratedAttribute), false) && !HasAttribute(lField, "NonSerialized")
						&& !HasAttribute(lField, "fsIgnoreAttribute") && !typeof(Delegate).IsAssignableFrom(lField.FieldType) && lNames.Add(lField.Name))
					{
						lMembers.Add(lField);
					}
				}
				foreach (PropertyInfo lProperty in lType.GetProperties(FLAGS))
				{
					MethodInfo lGet = lProperty.GetGetMethod(true);
					bool lAuto = lGet != null && lGet.IsDefined(typeof(CompilerGeneratedAttribute), false) && lGet.IsPublic;
					if (lProperty.CanRead && lProperty.CanWrite && lProperty.GetIndexParameters().Length == 0
						&& (lAuto || lProperty.IsDefined(typeof(fsPropertyAttribute), true)) && !HasAttribute(lProperty, "fsIgnoreAttribute")
						&& !typeof(Delegate).IsAssignableFrom(lProperty.PropertyType) && lNames.Add(lProperty.Name))
					{
						lMembers.Add(lProperty);
					}
				}
			}
			return lMembers;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty lProperty = base.CreateProperty(member, memberSerialization);
			fsPropertyAttribute lAttribute = member.GetCustomAttribute<fsPropertyAttribute>(true);
			if (lAttribute != null && !string.IsNullOrEmpty(lAttribute.Name))
			{
				lProperty.PropertyName = lAttribute.Name;
			}
			lProperty.Readable = true;
			lProperty.Writable = true;
			lProperty.Ignored = false;
			return lProperty;
		}

		/// <summary>
		/// A class with no parameterless constructor is made without running one, as FullSerializer does.
		/// </summary>
		protected override JsonObjectContract CreateObjectContract(Type objectType)
		{
			JsonObjectContract lContract = base.CreateObjectContract(objectType);
			if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				lContract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
				lContract.DefaultCreatorNonPublic = false;
			}
			return lContract;
		}

		private static bool HasAttribute(MemberInfo lMember, string lName)
		{
			foreach (object lAttribute in lMember.GetCustomAttributes(true))
			{
				string lTypeName = lAttribute.GetType().Name;
				if (lTypeName == lName || lTypeName == lName + "Attribute")
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Writes "$type" as the plain full name and finds the type in any loaded assembly.
	/// </summary>
	internal sealed class fsTypeBinder : ISerializationBinder
	{
		private static readonly ConcurrentDictionary<string, Type> s_Types = new ConcurrentDictionary<string, Type>();

		public void BindToName(Type serializedType, out string assemblyName, out string typeName)
		{
			assemblyName = null;
			typeName = serializedType.FullName;
		}

		public Type BindToType(string assemblyName, string typeName)
		{
			Type lType = s_Types.GetOrAdd(typeName, Find);
			if (lType == null)
			{
				s_Types.TryRemove(typeName, out lType);
				throw new JsonSerializationException("No type named " + typeName);
			}
			return lType;
		}

		private static Type Find(string lName)
		{
			Type lType = Type.GetType(lName);
			if (lType != null)
			{
				return lType;
			}
			foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				lType = lAssembly.GetType(lName);
				if (lType != null)
				{
					return lType;
				}
			}
			return null;
		}
	}
}
