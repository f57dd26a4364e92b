using System;
using UnityEngine;

/// <summary>
/// A colour that Newtonsoft.Json can read and write as plain r, g and b values.
/// </summary>
[Serializable]
public struct JsonColor
{
	public float r;
	public float g;
	public float b;

	public JsonColor(Color lColor)
	{
		r = lColor.r;
		g = lColor.g;
		b = lColor.b;
	}

	public JsonColor(JsonColor lColor)
	{
		r = lColor.r;
		g = lColor.g;
		b = lColor.b;
	}
}
