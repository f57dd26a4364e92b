// Stand-in for GameSparks (Unity SDK, GameSparks.Core): GSData / GSRequestData, JSON-shaped value holders
// over a Dictionary<string, object> (nested objects are dictionaries, arrays are List<object>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace GameSparks.Core
{
	/// <summary>Converts between JSON text and plain values (Dictionary, List, long, double, string, bool).</summary>
	public static class GSJson
	{
		/// <summary>Parsed by the MiniJSON stand-in's reader; null for null or empty text; throws on text that is not JSON.</summary>
		public static object Parse(string lJson)
		{
			return string.IsNullOrEmpty(lJson) ? null : EvneDor.MiniJSON.Json.Read(lJson);
		}

		/// <summary>Turns GSData, RT values and typed lists into plain JSON-shaped values (deep copy of containers).</summary>
		public static object Plain(object lValue)
		{
			if (lValue is GSData)
			{
				return Plain(((GSData)lValue).BaseData);
			}
			if (lValue is IDictionary<string, object>)
			{
				Dictionary<string, object> lDict = new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> lPair in (IDictionary<string, object>)lValue)
				{
					lDict[lPair.Key] = Plain(lPair.Value);
				}
				return lDict;
			}
			if (lValue is IList && !(lValue is string))
			{
				List<object> lList = new List<object>();
				foreach (object lItem in (IList)lValue)
				{
					lList.Add(Plain(lItem));
				}
				return lList;
			}
			if (lValue is int || lValue is short || lValue is byte || lValue is uint)
			{
				return Convert.ToInt64(lValue);
			}
			if (lValue is float || lValue is decimal)
			{
				return Convert.ToDouble(lValue);
			}
			if (lValue is DateTime)
			{
				return ((DateTime)lValue).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
			}
			return lValue;
		}

		public static string Write(object lValue)
		{
			return JsonConvert.SerializeObject(Plain(lValue), Formatting.None);
		}
	}

	public class GSData
	{
		protected Dictionary<string, object> m_Data;

		public GSData() : this(new Dictionary<string, object>())
		{
		}

		public GSData(IDictionary<string, object> lData)
		{
			m_Data = lData as Dictionary<string, object> ?? (lData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(lData));
		}

		public Dictionary<string, object> BaseData
		{
			get { return m_Data; }
		}

		public string JSON
		{
			get { return GSJson.Write(m_Data); }
		}

		public override string ToString()
		{
			return JSON;
		}

		public bool ContainsKey(string lKey)
		{
			return lKey != null && m_Data.ContainsKey(lKey);
		}

		public object GetObject(string lKey)
		{
			object lValue;
			return lKey != null && m_Data.TryGetValue(lKey, out lValue) ? lValue : null;
		}

		public string GetString(string lKey)
		{
			object lValue = GetObject(lKey);
			if (lValue == null || lValue is string)
			{
				return (string)lValue;
			}
			if (lValue is IDictionary || lValue is IList || lValue is GSData)
			{
				return GSJson.Write(lValue);
			}
			return Convert.ToString(lValue, CultureInfo.InvariantCulture);
		}

		private static bool IsNumber(object lValue)
		{
			return lValue is long || lValue is int || lValue is double || lValue is float || lValue is decimal || lValue is short || lValue is byte || lValue is uint || lValue is ulong;
		}

		private double? Number(string lKey)
		{
			object lValue = GetObject(lKey);
			return IsNumber(lValue) ? Convert.ToDouble(lValue, CultureInfo.InvariantCulture) : (double?)null;
		}

		public long? GetLong(string lKey)
		{
			object lValue = GetObject(lKey);
			return lValue is long ? (long)lValue : (IsNumber(lValue) ? (long)Number(lKey).Value : (long?)null);
		}

		/// <summary>The number as a whole number, as the SDK gives it.</summary>
		public long? GetNumber(string lKey)
		{
			return GetLong(lKey);
		}

		public int? GetInt(string lKey)
		{
			long? lValue = GetLong(lKey);
			return lValue.HasValue ? (int)lValue.Value : (int?)null;
		}

		public float? GetFloat(string lKey)
		{
			double? lValue = Number(lKey);
			return lValue.HasValue ? (float)lValue.Value : (float?)null;
		}

		public bool? GetBoolean(string lKey)
		{
			object lValue = GetObject(lKey);
			return lValue is bool ? (bool)lValue : (bool?)null;
		}

		public GSData GetGSData(string lKey)
		{
			return AsData(GetObject(lKey));
		}

		/// <summary>The value as GSData: itself, a view over a dictionary, otherwise null.</summary>
		internal static GSData AsData(object lValue)
		{
			return lValue as GSData ?? (lValue is IDictionary<string, object> ? new GSData((IDictionary<string, object>)lValue) : null);
		}

		private List<T> GetList<T>(string lKey, Func<object, T> lConvert)
		{
			IList lList = GetObject(lKey) as IList;
			if (lList == null || GetObject(lKey) is string)
			{
				return null;
			}
			List<T> lResult = new List<T>();
			foreach (object lItem in lList)
			{
				lResult.Add(lConvert(lItem));
			}
			return lResult;
		}

		public List<GSData> GetGSDataList(string lKey)
		{
			return GetList(lKey, AsData);
		}

		public List<string> GetStringList(string lKey)
		{
			return GetList(lKey, lItem => lItem == null ? null : Convert.ToString(lItem, CultureInfo.InvariantCulture));
		}
	}

	/// <summary>GSData that can be built up, used for request and script data.</summary>
	public class GSRequestData : GSData
	{
		public GSRequestData()
		{
		}

		public GSRequestData(IDictionary<string, object> lData) : base(lData)
		{
		}

		public GSRequestData(GSData lData) : base(lData == null ? null : (Dictionary<string, object>)GSJson.Plain(lData.BaseData))
		{
		}

		public GSRequestData(string lJson) : base(GSJson.Parse(lJson) as Dictionary<string, object>)
		{
		}

		public GSRequestData Add(string lKey, object lValue)
		{
			m_Data[lKey] = GSJson.Plain(lValue);
			return this;
		}

		public GSRequestData AddString(string lKey, string lValue) { return Add(lKey, lValue); }
		public GSRequestData AddNumber(string lKey, long lValue) { return Add(lKey, lValue); }
		public GSRequestData AddBoolean(string lKey, bool lValue) { return Add(lKey, lValue); }
		public GSRequestData AddObject(string lKey, GSData lValue) { return Add(lKey, lValue); }
		public GSRequestData AddStringList(string lKey, IList<string> lValue) { return Add(lKey, lValue); }
		public GSRequestData AddObjectList(string lKey, IList<GSData> lValue) { return Add(lKey, lValue); }

		public GSRequestData AddJSONStringAsObject(string lKey, string lJson)
		{
			m_Data[lKey] = GSJson.Parse(lJson);
			return this;
		}
	}

	/// <summary>A typed view over a JSON array of objects.</summary>
	public class GSEnumerable<T> : IEnumerable<T>
	{
		private List<T> m_Items = new List<T>();

		public GSEnumerable(IList lItems, Func<GSData, T> lCreate)
		{
			if (lItems != null)
			{
				foreach (object lItem in lItems)
				{
					GSData lData = GSData.AsData(lItem);
					if (lData != null)
					{
						m_Items.Add(lCreate(lData));
					}
				}
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}
	}
}
