// Stand-in for FullSerializer as the game vendors it under ZenveVio.FullSerializer: the same calls,
// handed on to the FullSerializer stand-in beside this file.
using System;

namespace ZenveVio.FullSerializer
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class fsPropertyAttribute : global::FullSerializer.fsPropertyAttribute
	{
		public fsPropertyAttribute() : base(null)
		{
		}

		public fsPropertyAttribute(string name) : base(name)
		{
		}
	}

	/// <summary>
	/// Only ToString is offered. FullSerializer's fsData also exposes the parsed value through
	/// members such as IsDictionary and AsDictionary.
	/// </summary>
	public sealed class fsData
	{
		internal readonly global::FullSerializer.fsData m_Data;

		internal fsData(global::FullSerializer.fsData lData)
		{
			m_Data = lData;
		}

		public override string ToString()
		{
			return m_Data == null ? "null" : m_Data.ToString();
		}
	}

	public static class fsJsonParser
	{
		public static fsData Parse(string input)
		{
			return new fsData(global::FullSerializer.fsJsonParser.Parse(input));
		}
	}

	public static class fsJsonPrinter
	{
		public static string CompressedJson(fsData data)
		{
			return global::FullSerializer.fsJsonPrinter.CompressedJson(data.m_Data);
		}
	}

	public class fsSerializer
	{
		private readonly global::FullSerializer.fsSerializer m_Serializer = new global::FullSerializer.fsSerializer();

		public global::FullSerializer.fsResult TrySerialize<T>(T instance, out fsData data)
		{
			return TrySerialize(typeof(T), instance, out data);
		}

		public global::FullSerializer.fsResult TrySerialize(Type storageType, object instance, out fsData data)
		{
			global::FullSerializer.fsData lData;
			global::FullSerializer.fsResult lResult = m_Serializer.TrySerialize(storageType, instance, out lData);
			data = lData == null ? null : new fsData(lData);
			return lResult;
		}

		public global::FullSerializer.fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			return m_Serializer.TryDeserialize(data.m_Data, ref instance);
		}
	}
}
