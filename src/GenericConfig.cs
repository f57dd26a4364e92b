using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
///     Use this class to store all of our generic server configuration values that are shared between both Android and iOS.
/// </summary>
[JsonObject]
public class GenericConfig
{
    /// <summary>
    /// Data for how much it will cost for each card (Bronze, Silver, Gold) based on how many times they have purchased them
    /// </summary>
    [JsonProperty]
    public Dictionary<string, VariableCostData> VariableCardCosts { get; private set; }

    /// <summary>
    /// Data for how players acquire challenges through training
    /// </summary>
    [JsonProperty]
    public ChallengeDataPack ChallengeData { get; private set; }

    /// <summary>
    /// How much it costs for the user to over timer their pack cost wait time by 10 minutes.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof (ObscuredIntConverter))]
    public ObscuredInt PacksCostPerTenMinutes { get; private set; }

    /// <summary>
    /// How much it costs per hour to recover the user's location from an injury.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof (ObscuredFloatConverter))]
    public ObscuredFloat InjuryCostPerHour { get; private set; }

    /// <summary>
    /// How many games the player can start to win a reward cycle point.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof (ObscuredIntConverter))]
    public ObscuredInt DailyRewardedGamesCap { get; private set; }

    /// <summary>
    /// Simple Accessor to return the Bronze cost data.
    /// </summary>
    [JsonIgnore]
    public VariableCostData VariableCostBronze { get { return VariableCardCosts["Bronze"]; } }

    /// <summary>
    /// Simple Accessor to return the Silver cost data.
    /// </summary>
    [JsonIgnore]
    public VariableCostData VariableCostSilver { get { return VariableCardCosts["Silver"]; } }

    /// <summary>
    /// Simple accessor to return the Gold cost data.
    /// </summary>
    [JsonIgnore]
    public VariableCostData VariableCostGold { get { return VariableCardCosts["Gold"]; } }

    /// <summary>
    /// This is the order in which the player will be granted rewards upon winning reward cycle games for the day.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredIntListConverter))]
    public List<ObscuredInt> WinRewardCycle { get; private set; }

    /// <summary>
    /// How long each player has to take their turn.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredFloatConverter))]
    public ObscuredFloat PlayerTurnTimeSecs { get; private set; }

    /// <summary>
    /// How long the player has in idle to mark a match as a draw when they have won and lost the same amount of games vs an opponent.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredFloatConverter))]
    public ObscuredFloat PlayerTurnTimeIdleSecs { get; private set; }

    /// <summary>
    /// How long each player has to take their turn for the tutorial
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredFloatConverter))]
    public ObscuredFloat PlayerTurnTimeSecsTutorial { get; private set; }

    /// <summary>
    /// The MAXIMUM amount of soft currency a player may receive from a duplicate card pack that is below their maximum level.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredIntConverter))]
    public ObscuredInt MaxLevelDuplicateSoftCurrenyReward   { get; private set; }

    /// <summary>
    /// The amount of time a turn is extended when taking a turn with less than TurnTimeShot seconds. The tradeoff occurs when the opponent will lose time.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredFloatConverter))]
    public ObscuredFloat TurnTimeNudge { get; private set; }

    /// <summary>
    /// Seconds to take away from a turn when the remote player leaves the
    /// turn with nore than TurnTimeShot seconds left.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredFloatConverter))]
    public ObscuredFloat TurnTimeShot { get; private set; }

    /// <summary>
    /// The minimum turn time that can remain after nudging.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredFloatConverter))]
    public ObscuredFloat MinimumTurnTime { get; private set; }

    /// <summary>
    /// How many matches the config will need to win before the training camp is promoted to Silver opponents.
    /// </summary>
    [JsonProperty]
    [JsonConverter(typeof(ObscuredIntConverter))]
    public ObscuredInt TrainingCampMatches { get; private set; }

    public static event Action m_OnConfigUpdated;

    /// <summary>
    ///     Invoked whenever the configuration is updated (by this point the config will have been verified, and the critical
    /// structures instantiated).
    /// </summary>
    public static event Action OnConfigUpdated
    {
        // Always make sure the re-subscribing is not a problem - with async polling we could have a delayed subscribe after the
        // event is in fact invoked.
        add
        {
            // Removing before adding keeps one subscription per handler, so a late or repeated
            // subscribe never makes the handler fire twice.
            m_OnConfigUpdated -= value;
            m_OnConfigUpdated += value;
        }

        remove { m_OnConfigUpdated -= value; }
    }

    public bool Initialized { get; private set; }

    /// <summary>
    /// Runs only once successfully; a failed validation returns before Initialized is set, so a
    /// later call validates again and listeners are not told about the rejected config.
    /// </summary>
    public void Initialize()
    {
        if (!Initialized)
        {
            if (!Validate())
            {
                Debug.LogError("[GenericConfig] Failed validation. See console for more information.");
                return;
            }

            // Listeners are invoked before Initialized turns true, so a handler that reads
            // Initialized at this point still sees false.
            if (m_OnConfigUpdated != null)
                m_OnConfigUpdated.Invoke();

            Initialized = true;
        }
    }

    /// <summary>
    /// Every check is combined with &amp;= rather than &amp;&amp;, so all validators run and each
    /// bad field is reported, not just the first one.
    /// </summary>
    public bool Validate()
    {
        var lEmptyCollectionValidator = new EmptyCollectionVariableValidator();
        var lZeroIntValidator = new ZeroIntValueVariableValidator();
        var lZeroFloatValidator = new ZeroFloatValueVariableValidator();
        var lNullValidator = new NullVariableValidator();

        var lGreaterThanZeroIntValidator = new GreaterThanValueVariableValidator<int>(0);
        var lGreaterThanZeroFloatValidator = new GreaterThanValueVariableValidator<float>(0);

        bool lDidVarify = lEmptyCollectionValidator.Validate(VariableCardCosts, "VariableCardCosts");
        lDidVarify &= lEmptyCollectionValidator.Validate(WinRewardCycle, "WinRewardCycle");
        
        lDidVarify &= lNullValidator.Validate(ChallengeData, "ChallengeData");
        // These accessors index the dictionary directly, so a missing "Bronze", "Silver" or "Gold"
        // key throws rather than returning null.
        lDidVarify &= lNullValidator.Validate(VariableCostBronze, "VariableCostBronze");
        lDidVarify &= lNullValidator.Validate(VariableCostSilver, "VariableCostSilver");
        lDidVarify &= lNullValidator.Validate(VariableCostGold, "VariableCostGold");

        // Each numeric field is checked twice: once by the zero-value validators and once by the
        // greater-than-zero validators.
        lDidVarify &= lZeroIntValidator.Validate(PacksCostPerTenMinutes, "PacksCostPerTenMinutes");
        lDidVarify &= lZeroFloatValidator.Validate(InjuryCostPerHour, "InjuryCostPerHour");
        lDidVarify &= lZeroIntValidator.Validate(DailyRewardedGamesCap, "DailyRewardedGamesCap");
        lDidVarify &= lZeroIntValidator.Validate(MaxLevelDuplicateSoftCurrenyReward, "MaxLevelDuplicateSoftCurrenyReward");
        lDidVarify &= lZeroFloatValidator.Validate(PlayerTurnTimeSecs, "PlayerTurnTimeSecs");
        lDidVarify &= lZeroFloatValidator.Validate(PlayerTurnTimeIdleSecs, "PlayerTurnTimeIdleSecs");
        lDidVarify &= lZeroFloatValidator.Validate(PlayerTurnTimeSecsTutorial, "PlayerTurnTimeSecsTutorial");

        // Fields not listed here, such as TurnTimeNudge, TurnTimeShot, MinimumTurnTime and
        // TrainingCampMatches, are accepted with any value.
        lDidVarify &= lGreaterThanZeroIntValidator.Validate(PacksCostPerTenMinutes, "PacksCostPerTenMinutes");
        lDidVarify &= lGreaterThanZeroFloatValidator.Validate(InjuryCostPerHour, "InjuryCostPerHour");
        lDidVarify &= lGreaterThanZeroIntValidator.Validate(DailyRewardedGamesCap, "DailyRewardedGamesCap");
        lDidVarify &= lGreaterThanZeroIntValidator.Validate(MaxLevelDuplicateSoftCurrenyReward, "MaxLevelDuplicateSoftCurrenyReward");
        lDidVarify &= lGreaterThanZeroFloatValidator.Validate(PlayerTurnTimeSecs, "PlayerTurnTimeSecs");
        lDidVarify &= lGreaterThanZeroFloatValidator.Validate(PlayerTurnTimeIdleSecs, "PlayerTurnTimeIdleSecs");
        lDidVarify &= lGreaterThanZeroFloatValidator.Validate(PlayerTurnTimeSecsTutorial, "PlayerTurnTimeSecsTutorial");
        return lDidVarify;
    }

    /// <summary>
    /// Cost for one card colour, growing linearly with purchases until the purchase count is
    /// capped.
    /// </summary>
    [Serializable]
    public class VariableCostData
    {
        [JsonConverter(typeof(ObscuredIntConverter))]
        public ObscuredInt baseCost;
        [JsonConverter(typeof(ObscuredIntConverter))]
        public ObscuredInt costStep;
        [JsonConverter(typeof(ObscuredIntConverter))]
        public ObscuredInt maxPurchases;

        /// <param name="lPurchaseCount">The amount of times a user has purchased a specific card color</param>
        /// <returns>The cost the player should pay to buy a card of this color</returns>
        public int GetCostForPurchase(int lPurchaseCount)
        {
            // The purchase count is capped at maxPurchases. For example, with baseCost 100,
            // costStep 20 and maxPurchases 5, purchase 0 costs 100, purchase 3 costs 160, and
            // purchase 8 or more costs 200.
            return baseCost + Mathf.Min(maxPurchases, lPurchaseCount) * costStep;
        }
    }

    [Serializable]
    public class ChallengeDataPack
    {
        [JsonConverter(typeof(ObscuredIntConverter))]
        public ObscuredInt goals;
        [JsonConverter(typeof(ObscuredIntConverter))]
        public ObscuredInt cooldownHours;
    }


}
