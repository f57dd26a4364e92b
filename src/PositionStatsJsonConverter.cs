/*
 * Lets Json.NET create PositionStats through ScriptableObject.CreateInstance, since Unity
 * ScriptableObjects should not be constructed with new.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class PositionStatsJsonConverter : CustomCreationConverter<PositionStats>
{
	public override PositionStats Create(Type objectType)
	{
		return ScriptableObject.CreateInstance<PositionStats>();
	}
}
