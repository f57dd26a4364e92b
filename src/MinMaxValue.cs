/*
 * A serializable pair of floats; nothing enforces that x does not exceed y.
 */
using System;
using Newtonsoft.Json;

[Serializable]
[JsonObject]
public struct MinMaxValue
{
    public float x;
    public float y;
}
