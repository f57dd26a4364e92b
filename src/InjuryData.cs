/*
 * Holds an injury's immutable definition, with the type and description written to JSON as
 * localisation enum names. A null or empty name is stored as string.Empty. The copy constructor
 * passes the source's getters back through the main constructor.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

[JsonObject]
public class InjuryData : ItemData
{
	[JsonProperty]
	private readonly string m_Name;

	[JsonProperty]
	private readonly Card.eTier m_Tier;

	[JsonProperty]
	[JsonConverter(typeof(StringEnumConverter))]
	private readonly LocalisationEnum m_Type;

	[JsonProperty]
	[JsonConverter(typeof(StringEnumConverter))]
	private readonly LocalisationEnum m_Description;

	[JsonProperty]
	private readonly int m_DurationSecs;

	[JsonConstructor]
	public InjuryData(
		int id,
		string name,
		Card.eTier lTier, 
		LocalisationEnum type, 
		LocalisationEnum description, 
		int durationSecs
		)
		: base(id)
	{
		if (!string.IsNullOrEmpty(name))
		{
			m_Name = string.Copy(name);
		}
		else
		{
			// Storing an empty string keeps the Name getter from returning null.
			m_Name = string.Empty;
		}
		m_Tier = lTier;
		m_Type = type;
		m_Description = description;
		m_DurationSecs = durationSecs;
	}

	public InjuryData(InjuryData lInjuryData)
		: this(
		lInjuryData.ID, 
		lInjuryData.Name, 
		lInjuryData.Tier, 
		lInjuryData.Type, 
		lInjuryData.Description, 
		lInjuryData.DurationSecs
		)
	{
	}

	[JsonIgnore]
	public string Name { get { return m_Name; } }

	[JsonIgnore]
	public Card.eTier Tier { get { return m_Tier; } }

	[JsonIgnore]
	public LocalisationEnum Type { get { return m_Type; } }

	[JsonIgnore]
	public LocalisationEnum Description { get { return m_Description; } }

	[JsonIgnore]
	public int DurationSecs { get { return m_DurationSecs; } }
}
