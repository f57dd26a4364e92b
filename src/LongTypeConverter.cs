using System;
using Newtonsoft.Json;

/// <summary>
/// Reads long values the server may send as whole or floating-point numbers (or integer text),
/// and writes them as whole numbers.
/// </summary>
public class LongTypeConverter : JsonConverter
{
    public override bool CanConvert(Type lObjectType)
    {
        return lObjectType == typeof(long) || lObjectType == typeof(long?);
    }

    public override object ReadJson(JsonReader lReader, Type lObjectType, object lExistingValue, JsonSerializer lSerializer)
    {
        if (lReader.TokenType == JsonToken.Null)
        {
            return lObjectType == typeof(long) ? (object)0L : null;
        }

        return Convert.ToInt64(lReader.Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    public override void WriteJson(JsonWriter lWriter, object lValue, JsonSerializer lSerializer)
    {
        lWriter.WriteValue((long)lValue);
    }
}
