/*
 * Tracks a new player's tutorial progress as one scenario counter and a set of boolean milestone
 * flags, saved through both Unity serialisation and Json.NET. The constructor fills the fields
 * from user settings. After that, callers change state through the properties. Their setters
 * ignore unchanged values, log a metrics call when a flag turns true and, for most of them, raise
 * ON_FTUX_PROGRESS. ResetProgress and deserialisation write the fields directly, so they skip
 * those side effects.
 */
using Newtonsoft.Json;
using UnityEngine;
using BrivaRo.Metrics;

/// <summary>
/// First-time-user milestones. Json.NET and Unity serialise the private fields, and the properties
/// are JsonIgnore so each value is written once. A field's name is its JSON key, so renaming one
/// orphans saved data.
/// </summary>
[System.Serializable]
[JsonObject]
public class FTUXProgress
{
    /// <summary>
    /// Values come from user settings when User.Instance exists. Otherwise the field defaults (0 or
    /// false) remain. The setting keys are spelled independently of the field names.
    /// </summary>
    public FTUXProgress()
    {
        // Json.NET builds this class through this public parameterless constructor and then
        // overwrites the fields it finds in the JSON. A key present in saved JSON therefore wins
        // over the settings value, and an absent key keeps what was read here.
        if (User.Instance != null)
        {
            // The out arguments write straight into the backing fields, not through the
            // properties, so loading logs no metrics and raises no events. Because out forces
            // GetSetting to assign each of them, the field initialisers only matter when
            // User.Instance is null.
            User.Instance.GetSetting("NumberOfTutorials", out m_ScenariosComplete);
            User.Instance.GetSetting("HasReceivedStarterPack", out m_HasRecievedStarterPack);
            User.Instance.GetSetting("HasReceivedUpgradePack", out m_HasReceivedUpgradePack);
            User.Instance.GetSetting("HasCompletedConsumablesTutorial", out m_HasCompletedConsumablesTutorial);
            User.Instance.GetSetting("HasAppliedInjuryHeal", out m_HasAppliedInjuryHeal);
            User.Instance.GetSetting("HasAppliedFirstContract", out m_HasAppliedFirstContract);
            User.Instance.GetSetting("HasAppliedFirstStaminaBoost", out m_HasAppliedFirstStaminaBoost);
            User.Instance.GetSetting("HasCollectedFreeCash", out m_HasCollectedFreeCash);
            User.Instance.GetSetting("HasOpenedFirstPack", out m_HasOpenedFirstPack);
            User.Instance.GetSetting("HasPerformedFirstUpgrade", out m_HasPerformedFirstUpgrade);
            User.Instance.GetSetting("HasTutorialCompletePromptShown", out m_HasTutorialCompletePromptShown);
            User.Instance.GetSetting("HasGivenFreeConsumables", out m_HasGivenFreeConsumables);
            User.Instance.GetSetting("HasSwappedCard", out m_HasSwappedCard);
            User.Instance.GetSetting("HasCompletedFirstMatch", out m_HasCompletedFirstMatch);
        }
    }

    /// <summary>
    /// This writes the fields directly, so it logs no metrics and sends no ON_FTUX_PROGRESS event.
    /// </summary>
    public void ResetProgress()
    {
        // Only the in-memory fields change here. Nothing writes user settings back, so the values
        // the constructor reads are left as they were.
        m_ScenariosComplete                     = 0;
        m_HasRecievedStarterPack                = false;
        m_HasReceivedUpgradePack                = false;
        m_HasCompletedConsumablesTutorial       = false;
        m_HasAppliedInjuryHeal                  = false;
        m_HasAppliedFirstContract               = false;
        m_HasAppliedFirstStaminaBoost           = false;
        m_HasCollectedFreeCash                  = false;
        m_HasOpenedFirstPack                    = false;
        m_HasPerformedFirstUpgrade              = false;
        m_HasTutorialCompletePromptShown        = false;
        m_HasGivenFreeConsumables               = false;
        m_HasSwappedCard                        = false;
        m_HasCompletedFirstMatch                = false;
    }

    /// <summary>
    /// The scenario count is stored without a range check, so any int, including a negative one, is
    /// kept. Setting 2 and then 3 raises one event per change, and setting 3 again raises nothing.
    /// Unlike the flags, it makes no metrics call.
    /// </summary>
    [JsonIgnore]
    public int ScenariosComplete
    {
        get { return m_ScenariosComplete; }
        set 
        {
            // Assigning the current value does nothing, so repeated writes send no duplicate
            // events.
            if(value != m_ScenariosComplete)
            {
                m_ScenariosComplete = value;
                // The event carries no payload, so listeners must read the new state back from
                // this object.
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }

    /// <summary>
    /// This count is serialised under the key m_ScenariosComplete but loaded from the setting
    /// NumberOfTutorials, so the two stores use different names for it.
    /// </summary>
    [SerializeField]
    [JsonProperty]
    int m_ScenariosComplete = 0;


    [JsonIgnore]
    public bool HasReceivedStarterPack
    {
        get { return m_HasRecievedStarterPack; }
        set
        {
            if(value != m_HasRecievedStarterPack)
            {
                // Metrics are logged only on a false-to-true change. Setting the flag back to
                // false only notifies.
                if (value == true)
                {
                    // The metric is logged before the field is assigned, while the event follows
                    // the assignment, so listeners reading this object see the new value. After
                    // ResetProgress clears the flag without the setter, setting it true again
                    // passes the change check and logs the metric a second time.
                    FenmevoMetrics.Instance.LogHasReceivedStarterPack();
                }

                m_HasRecievedStarterPack = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    /// <summary>
    /// The misspelt field name is the JSON key for this flag, while its setting key is
    /// "HasReceivedStarterPack".
    /// </summary>
    [SerializeField]
    [JsonProperty]
    bool m_HasRecievedStarterPack = false;
    
    /// <summary>
    /// This follows the same guard, metrics and event order as HasReceivedStarterPack. The field
    /// name is spelt correctly here, so its JSON key matches the setting key apart from the m_
    /// prefix.
    /// </summary>
    [JsonIgnore]
    public bool HasReceivedUpgradePack
    {
        get { return m_HasReceivedUpgradePack; }
        set
        {
            if(value != m_HasReceivedUpgradePack)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasReceivedUpgradePack();
                }
                m_HasReceivedUpgradePack = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    /// <summary>
    /// Like the other flags it starts false until the constructor or a deserialiser assigns it.
    /// </summary>
    [SerializeField]
    [JsonProperty]
    bool m_HasReceivedUpgradePack = false;

    [JsonIgnore]
    public bool HasCompletedConsumablesTutorial
    {
        get { return m_HasCompletedConsumablesTutorial; }
        set
        {
            if(value != m_HasCompletedConsumablesTutorial)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasCompletedConsumablesTutorial();
                }

                m_HasCompletedConsumablesTutorial = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasCompletedConsumablesTutorial = false;
    

    [JsonIgnore]
    public bool HasAppliedInjuryHeal
    {
        get { return m_HasAppliedInjuryHeal; }
        set
        {
            if(value != m_HasAppliedInjuryHeal)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasAppliedInjuryHeal();
                }
                m_HasAppliedInjuryHeal = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasAppliedInjuryHeal = false;

    /// <summary>
    /// This field is loaded from the HasAppliedFirstContract setting, cleared by ResetProgress and
    /// serialised under its field name. This class exposes no property for it, so no setter side
    /// effects ever apply to it.
    /// </summary>
    [SerializeField]
    [JsonProperty]
    bool m_HasAppliedFirstContract = false;

    /// <summary>
    /// Example: going from false to true calls LogHasAppliedFirstStaminaBoost once and raises one
    /// event. Going from true to false raises only the event, and true to true does nothing.
    /// </summary>
    [JsonIgnore]
    public bool HasAppliedFirstStaminaBoost
    {
        get { return m_HasAppliedFirstStaminaBoost; }
        set
        {
            if(value != m_HasAppliedFirstStaminaBoost)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasAppliedFirstStaminaBoost();
                }
                m_HasAppliedFirstStaminaBoost = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasAppliedFirstStaminaBoost = false;

    /// <summary>
    /// The properties are declared in a different order from the constructor's GetSetting calls.
    /// That order has no effect, since each field is loaded by its own setting key and serialised
    /// by its own name.
    /// </summary>
    [JsonIgnore]
    public bool HasGivenFreeConsumables
    {
        get { return m_HasGivenFreeConsumables; }
        set
        {
            if(value != m_HasGivenFreeConsumables)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasGivenFreeConsumables();
                }
                m_HasGivenFreeConsumables = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasGivenFreeConsumables = false;

    /// <summary>
    /// Collecting the free cash is recorded once per false-to-true change. The metric does not
    /// track how often the setter is called with true.
    /// </summary>
    [JsonIgnore]
    public bool HasCollectedFreeCash
    {
        get { return m_HasCollectedFreeCash; }
        set
        {
            if(value != m_HasCollectedFreeCash)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasCollectedFreeCash();
                }
                m_HasCollectedFreeCash = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasCollectedFreeCash = false;

    /// <summary>
    /// A caller that sets this to true on every pack opening logs the metric only for the first,
    /// because later writes of true fail the inequality check.
    /// </summary>
    [JsonIgnore]
    public bool HasOpenedFirstPack
    {
        get { return m_HasOpenedFirstPack; }
        set
        {
            if(value != m_HasOpenedFirstPack)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasOpenedFirstPack();
                }
                m_HasOpenedFirstPack = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasOpenedFirstPack = false;

    /// <summary>
    /// The same pattern holds here: a metric on the first true, and an event on any change in
    /// either direction.
    /// </summary>
    [JsonIgnore]
    public bool HasPerformedFirstUpgrade
    {
        get { return m_HasPerformedFirstUpgrade; }
        set
        {
            if(value != m_HasPerformedFirstUpgrade)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasPerformedFirstUpgrade();
                }
                m_HasPerformedFirstUpgrade = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasPerformedFirstUpgrade = false;

    [JsonIgnore]
    public bool HasTutorialCompletePromptShown
    {
        get { return m_HasTutorialCompletePromptShown; }
        set
        {
            if(value != m_HasTutorialCompletePromptShown)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasTutorialCompletePromptShown();
                }
                m_HasTutorialCompletePromptShown = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS, null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasTutorialCompletePromptShown = false;

    /// <summary>
    /// The event is raised after the field holds the new value, whichever direction the flag moved.
    /// </summary>
    [JsonIgnore]
    public bool HasSwappedCard
    {
        get { return m_HasSwappedCard; }
        set 
        {
            if (value != m_HasSwappedCard)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasSwappedCard();
                }
                m_HasSwappedCard = value;
                InventoryEvents.Instance.SendEvent(InventoryEvents.eType.ON_FTUX_PROGRESS,null);
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasSwappedCard = false;

    /// <summary>
    /// The metric is logged on the false-to-true change, as with the other flags.
    /// </summary>
    [JsonIgnore]
    public bool HasCompletedFirstMatch
    {
        get { return m_HasCompletedFirstMatch; }
        set
        {
            if(value != m_HasCompletedFirstMatch)
            {
                if (value == true)
                {
                    FenmevoMetrics.Instance.LogHasCompletedFirstMatch();
                }
                // Only an actual change reaches this assignment, so a repeated write of true logs
                // nothing further.
                m_HasCompletedFirstMatch = value;
            }
        }
    }
    [SerializeField]
    [JsonProperty]
    bool m_HasCompletedFirstMatch = false;
}
