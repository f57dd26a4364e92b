/*
 * Holds one club's read-only description, built through the annotated constructor and exposed
 * through getters. Null or empty strings become string.Empty and a null kit list becomes an empty
 * list, so the getters never return null. The copy constructor and CreateDummyData both go through
 * the same constructor and get the same defaults.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

using System.Collections.Generic;

[JsonObject]
public sealed class ClubData : ItemData
{
	[JsonProperty]
	private readonly string m_InternalName;
	[JsonProperty]
	private readonly string m_FullName;
	[JsonProperty]
	private readonly string m_CardDataStoreName;
	[JsonProperty]
	private readonly string m_AssetBundleName;
	[JsonProperty]
	private readonly string m_BadgeAssetName;
	[JsonProperty]
	private readonly bool m_CanBePreviewed;
	[JsonProperty]
	private readonly bool m_IsUsable;
	[JsonProperty]
	private readonly JsonColor m_PrimaryUIColor;
	[JsonProperty]
	private readonly List<string> m_NamedKits;
	[JsonProperty]
	private readonly int m_BotSelectionWeight;

	[JsonConstructor]
	public ClubData(int id,
					string internalName,
					string fullName,
					string cardDataStoreName,
					string assetBundleName,
					string badgeAssetName,
					bool canBePreviewed,
					bool isUsable,
					JsonColor primaryUIColor,
					List<string> namedKits,
					int lBotSelectionWeight)
		: base(id)
	{
		// Null and empty both store string.Empty, and the same rule applies to each of the five
		// name fields; string.Copy stores a separate string instance.
		if (!string.IsNullOrEmpty(internalName))
		{
			m_InternalName = string.Copy(internalName);
		}
		else
		{
			m_InternalName = string.Empty;
		}

		if (!string.IsNullOrEmpty(fullName))
		{
			m_FullName = string.Copy(fullName);
		}
		else
		{
			m_FullName = string.Empty;
		}

		

		if (!string.IsNullOrEmpty(cardDataStoreName))
		{
			m_CardDataStoreName = string.Copy(cardDataStoreName);
		}
		else
		{
			m_CardDataStoreName = string.Empty;
		}

		if (!string.IsNullOrEmpty(assetBundleName))
		{
			m_AssetBundleName = string.Copy(assetBundleName);
		}
		else
		{
			m_AssetBundleName = string.Empty;
		}

		if (!string.IsNullOrEmpty(badgeAssetName))
		{
			m_BadgeAssetName = string.Copy(badgeAssetName);
		}
		else
		{
			m_BadgeAssetName = string.Empty;
		}

		m_CanBePreviewed = canBePreviewed;
		m_IsUsable = isUsable;
		m_PrimaryUIColor = new JsonColor(primaryUIColor);

		// A null kit list becomes a new empty list, but a non-null list is stored as given, so the
		// caller and this object share one list.
		if (namedKits == null)
		{
			m_NamedKits = new List<string>();
		}
		else
		{
			m_NamedKits = namedKits;
		}

		m_BotSelectionWeight = lBotSelectionWeight;
	}

	/// <summary>
	/// Rebuilds through the main constructor from the source's getters, so the strings are copied
	/// again while NamedKits is the same list object as the source's.
	/// </summary>
	public ClubData(ClubData lClubData)
		: this(lClubData.ID, 
			   lClubData.InternalName, 
			   lClubData.FullName, 
			   lClubData.CardDataStoreName,
			   lClubData.AssetBundleName, 
			   lClubData.BadgeAssetName, 
			   lClubData.CanBePreviewed, 
			   lClubData.IsUsable, 
			   lClubData.PrimaryUIColor,
			   lClubData.NamedKits,
			   lClubData.BotSelectionWeight)
	{
	}

	[JsonIgnore]
	public string InternalName 
	{ 
		get { return m_InternalName; } 
	}

	[JsonIgnore]
	public string LogoName
	{
		get
		{
			// Returns the text before the first underscore, so "abc_home" gives "abc"; a name
			// without an underscore, including the empty default, is returned whole.
			string[] lSplittedName = m_InternalName.Split(new char[] { '_' });
			return lSplittedName[0];
		}
	}

	[JsonIgnore]
	public string FullName 
	{ 
		get { return m_FullName; } 
	}

	[JsonIgnore]
	public string CardDataStoreName 
	{ 
		get { return m_CardDataStoreName; } 
	}

	[JsonIgnore]
	public string AssetBundleName 
	{
		get { return m_AssetBundleName; } 
	}
	[JsonIgnore]
	public string BadgeAssetName 
	{
		get { return m_BadgeAssetName; }
	}

	[JsonIgnore]
	public bool CanBePreviewed 
	{ 
		get { return m_CanBePreviewed; } 
	}

	[JsonIgnore]
	public bool IsUsable
	{
		get { return m_IsUsable; }
	}

	[JsonIgnore]
	public JsonColor PrimaryUIColor
	{
		get { return m_PrimaryUIColor; }
	}

	[JsonIgnore]
	public List<string> NamedKits
	{
		get { return m_NamedKits; }
	}

	public int BotSelectionWeight
	{
		get { return m_BotSelectionWeight; }
	}

	/// <summary>
	/// Builds a placeholder club with the base type's NULL_ID, empty strings, both flags false, a
	/// black colour, an empty kit list and a bot weight of zero.
	/// </summary>
	public static ClubData CreateDummyData()
	{
		return new ClubData(ClubData.NULL_ID, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, false, false, new JsonColor(Color.black), new List<string>(), 0);
	}

}
