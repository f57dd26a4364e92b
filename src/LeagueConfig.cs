/*
 * Describes one league loaded from JSON. Newtonsoft.Json fills Category, AlternativeSorting,
 * DocumentLifetime and the Extras block, while each JsonIgnore property stays unset until
 * InitializeAndValidate copies it from Extras. Callers must run InitializeAndValidate after
 * deserialising and before reading trophies, rewards, LocalisedName or ConfigName. If it returns
 * false, the config should be dropped. Integer values are kept as ObscuredInt both in Extras and
 * on the config.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using System;
using UnityEngine;

[JsonObject]
public class LeagueConfig
{
	/// <summary>
	/// Newtonsoft calls this constructor with the "extras" JSON value, then sets the other
	/// JsonProperty members through their private setters.
	/// </summary>
	[JsonConstructor]
	public LeagueConfig(LeagueConfig.LeagueConfigData extras)
	{
		this.Extras = extras;
	}

	/// <summary>
	/// Builds a config in code when the category is already known.
	/// </summary>
	public LeagueConfig(string category, LeagueConfig.LeagueConfigData extras) : this(extras)
	{
		this.Category = category;
	}

	[JsonProperty]
	public string Category { get; private set; }

	[JsonProperty]
	public bool AlternativeSorting { get; private set; }

	[JsonProperty]
	public int DocumentLifetime { get; private set; }

	[JsonProperty]
	public LeagueConfig.LeagueConfigData Extras { get; private set; }

	[JsonIgnore]
	public string LocalisedName { get; private set; }

	[JsonIgnore]
	public ObscuredInt PromotionTrophies { get; private set; }

	[JsonIgnore]
	public ObscuredInt DemotionTrophies { get; private set; }

	[JsonIgnore]
	public ObscuredInt WinTrophies { get; private set; }

	[JsonIgnore]
	public ObscuredInt LoseTrophies { get; private set; }

	[JsonIgnore]
	public ObscuredInt CoinCost { get; private set; }

	[JsonIgnore]
	public ObscuredInt CoinReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt UnlockLevel { get; private set; }

	[JsonIgnore]
	public ObscuredInt AdChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt FreeChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt BronzeChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt SilverChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt GoldChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt ChampionChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt DailyChallengeChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt King1ChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt King2ChestReward { get; private set; }

	[JsonIgnore]
	public ObscuredInt King3ChestReward { get; private set; }

	[JsonIgnore]
	public string TrophySprite { get; private set; }

	/// <summary>
	/// Copies Extras into the runtime properties and reports whether the result is usable. Any
	/// exception, for example from a null Extras, is logged and makes the result false. Properties
	/// assigned before the exception keep their new values.
	/// </summary>
	public bool InitializeAndValidate()
	{
		bool result;
		try
		{
			this.m_Name = this.Category;
			// With Extras.Name "Gold" this gives "Trophy_Gold". A null or empty name leaves just
			// "Trophy_", which the check below rejects.
			this.TrophySprite = "Trophy_" + this.Extras.Name;
			if (LocalisationManager.Instance != null)
			{
				this.LocalisedName = LocalisationManager.Instance.GetLocalisation(this.Extras.Name);
			}
			else
			{
				// Without a LocalisationManager, the category name is used as the localised name.
				this.LocalisedName = this.m_Name;
			}
			this.DemotionTrophies = this.Extras.DemotionTrophies;
			this.PromotionTrophies = this.Extras.PromotionTrophies;
			this.WinTrophies = this.Extras.WinTrophies;
			this.LoseTrophies = this.Extras.LoseTrophies;
			this.CoinCost = this.Extras.Cost;
			this.CoinReward = this.Extras.Reward;
			this.UnlockLevel = this.Extras.UnlockLevel;
			this.AdChestReward = this.Extras.AdChestReward;
			this.FreeChestReward = this.Extras.FreeChestReward;
			this.BronzeChestReward = this.Extras.BronzeChestReward;
			this.SilverChestReward = this.Extras.SilverChestReward;
			this.GoldChestReward = this.Extras.GoldChestReward;
			this.ChampionChestReward = this.Extras.ChampionChestReward;
			this.DailyChallengeChestReward = this.Extras.DailyChallengeChestReward;
			this.King1ChestReward = this.Extras.King1ChestReward;
			this.King2ChestReward = this.Extras.King2ChestReward;
			this.King3ChestReward = this.Extras.King3ChestReward;
			// The config is valid only when cost and reward are not -1, a localised name exists
			// and the trophy sprite has a suffix after "Trophy_".
			result = (this.CoinCost != -1 && this.CoinReward != -1 && !string.IsNullOrEmpty(this.LocalisedName) && !this.TrophySprite.Equals("Trophy_"));
		}
		catch (Exception ex)
		{
			Debug.LogError("Config validation exception: " + ex.Message);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Stays null until InitializeAndValidate has run.
	/// </summary>
	public string ConfigName
	{
		get
		{
			return this.m_Name;
		}
	}

	private string m_Name;

	/// <summary>
	/// Raw league values as they appear in JSON. Each ObscuredInt is read through
	/// ObscuredIntConverter, while Name stays a plain string.
	/// </summary>
	[JsonObject]
	public sealed class LeagueConfigData
	{
		public LeagueConfigData()
		{
		}

		public string Name { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt Cost { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt Reward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt PromotionTrophies { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt DemotionTrophies { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt WinTrophies { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt LoseTrophies { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt UnlockLevel { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt AdChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt FreeChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt BronzeChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt SilverChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt GoldChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt ChampionChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt DailyChallengeChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt King1ChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt King2ChestReward { get; set; }

		[JsonConverter(typeof(ObscuredIntConverter))]
		public ObscuredInt King3ChestReward { get; set; }
	}
}
