/*
 * Describes one consumable's type, tier, duration and display text as immutable data, with Type
 * and Level written to JSON as enum names rather than numbers. Equality and hashing use only ID
 * and Duration, so two instances that differ only in type, level or text compare equal and hash
 * alike.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

[JsonObject]
public sealed class ConsumableData : ItemData
{
	public enum eType
	{
		TRAINING_BOOST,
		MEDIC_BOOST,
		STAMINA_BOOST,
		CONTRACT
	}

	public enum eLevel
	{
		STARTER,
		BRONZE,
		SILVER,
		GOLD
	}

	[JsonProperty][JsonConverter(typeof(StringEnumConverter))]
	private readonly eType m_Type;
	[JsonProperty][JsonConverter(typeof(StringEnumConverter))]
	private readonly eLevel m_Level;
	[JsonProperty]
	private readonly int m_Duration;
	[JsonProperty]
	private readonly string m_Name;
	[JsonProperty]
	private readonly string m_Description;
	[JsonProperty]
	private readonly string m_SpriteAssetName;

	[JsonConstructor]
	public ConsumableData(int id, eType type, eLevel level, int duration, string name, string description, string spriteAssetName)
		: base(id)
	{
		m_Type = type;
		m_Level = level;
		m_Duration = duration;
		// Null or empty text leaves the field null here, unlike the other data classes, so Name,
		// Description and SpriteAssetName may return null.
		if (!string.IsNullOrEmpty(name))
		{
			m_Name = string.Copy(name);
		}
		if (!string.IsNullOrEmpty(description))
		{
			m_Description = string.Copy(description);
		}
		if (!string.IsNullOrEmpty(spriteAssetName))
		{
			m_SpriteAssetName = string.Copy(spriteAssetName);
		}
	}

	public ConsumableData(ConsumableData lData)
		: this(lData.ID, lData.Type, lData.Level, lData.Duration, lData.Name, lData.Description, lData.SpriteAssetName)
	{
	}

	[JsonIgnore]
	public eType Type
	{
		get { return m_Type; }
	}

	[JsonIgnore]
	public eLevel Level
	{
		get { return m_Level; }
	}

	[JsonIgnore]
	public int Duration
	{
		get { return m_Duration; }
	}

	[JsonIgnore]
	public string Name
	{
		get { return m_Name; }
	}

	[JsonIgnore]
	public string Description
	{
		get { return m_Description; }
	}

	[JsonIgnore]
	public string SpriteAssetName
	{
		get { return m_SpriteAssetName; }
	}

	public override bool Equals(object obj)
	{
		ConsumableData data = (ConsumableData)obj;
		return (ID == data.ID && Duration == data.Duration);
	}

	public override int GetHashCode()
	{
		// Folds in ID, then Duration, and an int hashes to its own value: ID 2 and Duration 3 give
		// (13*7+2)*7+3 = 654.
		int hash = 13;
		hash = (hash * 7) + ID.GetHashCode();
		hash = (hash * 7) + Duration.GetHashCode();
		return hash;
	}
}
