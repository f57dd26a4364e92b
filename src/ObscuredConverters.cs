/*
 * Newtonsoft.Json converters that let ObscuredFloat, ObscuredInt, List<ObscuredInt> and
 * ObscuredVector2 members be written to and read from plain JSON. Each ReadJson loads the token,
 * turns it into the ordinary value and converts that implicitly into the obscured type. Each
 * WriteJson reverses this before serializing. Single floats and ints are written as JSON strings,
 * while the int list and the vector are written as an ordinary array and object.
 */
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ObscuredFloatConverter : JsonConverter
{
    public override bool CanConvert(System.Type objectType)
    {
        // This is an exact type match, so a nullable ObscuredFloat? is not handled by this
        // converter.
        return typeof(ObscuredFloat).Equals(objectType);
    }
    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Read a Float and convert it to an ObscuredFloat
        JToken lFloatToken = JToken.ReadFrom(reader);
        // Value<float> converts the token that was read, so it accepts the quoted form written by
        // WriteJson as well as a bare number.
        float lFloatValue = lFloatToken.Value<float>();
        ObscuredFloat lObscuredFloat = lFloatValue;
        return lObscuredFloat;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        //write as string to ensure accurate floating point rep.
        ObscuredFloat lObscuredFloat = (ObscuredFloat)value;
        float lFloat = lObscuredFloat;
        // Invariant culture keeps the decimal separator a dot on any device locale, so 1.5 is
        // always written as "1.5".
        serializer.Serialize(writer,lFloat.ToString(CultureInfo.InvariantCulture));
    }

}

public class ObscuredIntConverter : JsonConverter
{
    public override bool CanConvert(System.Type objectType)
    {
        return typeof(ObscuredInt).Equals(objectType);
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Read an Int and convert it to an ObscuredInt
        JToken lIntToken = JToken.ReadFrom(reader);
        // As with the float converter, Value<int> also accepts the quoted form that WriteJson
        // produces.
        int lIntValue = lIntToken.Value<int>();
        ObscuredInt lOInt = lIntValue;
        return lOInt;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        //write as string.
        ObscuredInt lObscuredInt = (ObscuredInt)value;
        int lInt = lObscuredInt;
        serializer.Serialize(writer, lInt.ToString());
    }
}

public class ObscuredIntListConverter : JsonConverter
{
    public override bool CanConvert(System.Type objectType)
    {
        return typeof(List<ObscuredInt>).Equals(objectType);
    }
    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        JToken lListToken = JToken.ReadFrom(reader);
        // Unlike the single-int converter, the list is read as a plain array of ints, and each
        // element is converted implicitly as it is added below.
        List<int> lUnobsList = lListToken.ToObject<List<int>>();
        // The capacity is set in advance to the count read, so the list does not grow while
        // copying.
        List<ObscuredInt> lObsList = new List<ObscuredInt>(lUnobsList.Count);
        for (int i = 0; i < lUnobsList.Count; ++i)
        {
           lObsList.Add(lUnobsList[i]);
        }
        return lObsList;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        List<ObscuredInt> lObsList = value as List<ObscuredInt>;
        List<int> lUnobsList = new List<int>(lObsList.Count);
        for (int i = 0; i < lObsList.Count; ++i)
        {
            lUnobsList.Add(lObsList[i]);
        }
        // Elements are written as numbers in an array such as [1,2,3], not as strings.
        serializer.Serialize(writer,lUnobsList);
    }
}

public class ObscuredVector2Converter : JsonConverter
{
    public override bool CanConvert(System.Type objectType)
    {
        return typeof(ObscuredVector2).Equals(objectType);
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
    {
        // Read an Vector2 and convert it to an ObscuredVector2
        JToken lVec2Token = JToken.ReadFrom(reader);
        // Passing the serializer lets any Vector2 handling registered on it shape the read, and
        // WriteJson uses the same serializer for the write.
        Vector2 lVec2Value = lVec2Token.ToObject<Vector2>(serializer);
        return (ObscuredVector2)lVec2Value;
    }
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        ObscuredVector2 lObscuredVector2 = (ObscuredVector2)value;
        Vector2 lV2 = lObscuredVector2;
        serializer.Serialize(writer, lV2);
    }
}
