// Stand-in for MiniJSON (outside library, found in the tree as EvneDor.MiniJSON and BrivaRo.MiniJSON):
// Json.Deserialize/Serialize with MiniJSON's shapes (objects as Dictionary<string,object>, arrays as
// List<object>, integers as long, reals as double). Newtonsoft.Json does the parsing and the escaping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvneDor.MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Parses JSON text; returns null if the text is null or not JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				return Read(json);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		/// <summary>
		/// Parses JSON text into the shapes above; throws JsonException on text that is not JSON (the GameSparks
		/// stand-in reads its JSON text here too).
		/// </summary>
		internal static object Read(string json)
		{
			JsonTextReader lReader = new JsonTextReader(new StringReader(json));
			lReader.DateParseHandling = DateParseHandling.None;
			lReader.FloatParseHandling = FloatParseHandling.Double;
			JToken lToken = JToken.ReadFrom(lReader);
			while (lReader.Read())
			{
				if (lReader.TokenType != JsonToken.Comment)
				{
					throw new JsonReaderException("Text after the JSON value.");
				}
			}
			return ToPlain(lToken);
		}

		static object ToPlain(JToken lToken)
		{
			switch (lToken.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> lDict = new Dictionary<string, object>();
					foreach (JProperty lProp in ((JObject)lToken).Properties())
					{
						lDict[lProp.Name] = ToPlain(lProp.Value);
					}
					return lDict;
				case JTokenType.Array:
					List<object> lList = new List<object>();
					foreach (JToken lItem in (JArray)lToken)
					{
						lList.Add(ToPlain(lItem));
					}
					return lList;
				case JTokenType.Integer:
					object lValue = ((JValue)lToken).Value;
					return lValue is long ? lValue : (object)(double)(System.Numerics.BigInteger)lValue;
				case JTokenType.Float:
					return Convert.ToDouble(((JValue)lToken).Value, CultureInfo.InvariantCulture);
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)lToken).Value;
			}
		}

		/// <summary>
		/// Writes dictionaries, lists, strings, numbers and bools as compact JSON; any other value is
		/// written as the string of its ToString().
		/// </summary>
		public static string Serialize(object obj)
		{
			StringWriter lText = new StringWriter(CultureInfo.InvariantCulture);
			using (JsonTextWriter lWriter = new JsonTextWriter(lText))
			{
				lWriter.Formatting = Formatting.None;
				Write(lWriter, obj);
			}
			return lText.ToString();
		}

		static void Write(JsonWriter lWriter, object lValue)
		{
			if (lValue == null)
			{
				lWriter.WriteNull();
			}
			else if (lValue is string || lValue is char)
			{
				lWriter.WriteValue(lValue.ToString());
			}
			else if (lValue is bool)
			{
				lWriter.WriteValue((bool)lValue);
			}
			else if (lValue is IDictionary)
			{
				lWriter.WriteStartObject();
				foreach (DictionaryEntry lEntry in (IDictionary)lValue)
				{
					lWriter.WritePropertyName(lEntry.Key.ToString());
					Write(lWriter, lEntry.Value);
				}
				lWriter.WriteEndObject();
			}
			else if (lValue is IList)
			{
				lWriter.WriteStartArray();
				foreach (object lItem in (IList)lValue)
				{
					Write(lWriter, lItem);
				}
				lWriter.WriteEndArray();
			}
			else if (lValue is float)
			{
				lWriter.WriteRawValue(((float)lValue).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (lValue is double || lValue is decimal)
			{
				lWriter.WriteRawValue(Convert.ToDouble(lValue).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (lValue is sbyte || lValue is byte || lValue is short || lValue is ushort || lValue is int || lValue is uint || lValue is long || lValue is ulong)
			{
				lWriter.WriteRawValue(Convert.ToString(lValue, CultureInfo.InvariantCulture));
			}
			else
			{
				lWriter.WriteValue(lValue.ToString());
			}
		}
	}
}

namespace BrivaRo.MiniJSON
{
	/// <summary>
	/// The same MiniJSON under the name the game imports it by.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return EvneDor.MiniJSON.Json.Deserialize(json);
		}

		public static string Serialize(object obj)
		{
			return EvneDor.MiniJSON.Json.Serialize(obj);
		}
	}
}
