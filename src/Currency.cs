/*
 * Tracks one balance and its previous value, and raises two events: a static one shared by every
 * currency and a per-instance one. Both event accessors remove a handler before adding it, so
 * subscribing twice leaves a single registration. Every balance change, including Spend and Award,
 * goes through UpdateCurrency, which also reports the balance to a metrics singleton.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

[JsonObject]
[System.Serializable]
public class Currency
{
    [SerializeField]
    [JsonProperty]
    private int m_CurrentAmount = 0;

    [SerializeField]
    [JsonIgnore]
    private int m_OldAmount = 0;

    [SerializeField]
    [JsonProperty]
    private CurrencyData m_Data;

    /// <summary>
    /// This field is serialized by neither Unity nor Json.NET, so a currency loaded from data
    /// reports to metrics again on its first update.
    /// </summary>
    private bool m_FirstInit = false;

    public delegate void CurrencyChangeDelegate(Currency lCurrency);
    public delegate void CurrencyUpdateDelegate(int lAmount, bool lOverwrite);
    private static event CurrencyChangeDelegate m_OnCurrencyChanged;
    public static event CurrencyChangeDelegate OnCurrencyChanged
    {
        add
        {
            m_OnCurrencyChanged -= value;
            m_OnCurrencyChanged += value;
        }
        remove { m_OnCurrencyChanged -= value; }
    }

    private event CurrencyUpdateDelegate m_OnCurrencyUpdate;
    public event CurrencyUpdateDelegate OnCurrencyUpdate
    {
        add
        {
            m_OnCurrencyUpdate -= value;
            m_OnCurrencyUpdate += value;
        }
        remove { m_OnCurrencyUpdate -= value; }
    }

    [JsonIgnore]
    public int CurrentAmount { get { return m_CurrentAmount; } }

    [JsonIgnore]
    public int OldAmount { get { return m_OldAmount; } }

    [JsonIgnore]
    public CurrencyData.eType Type { get { return m_Data.type; } }

    [JsonIgnore]
    public string Name { get { return m_Data.name; } }

    public Currency(CurrencyData lData)
    {
        m_Data = lData;
    }

    public void UpdateCurrency(int lAmount, bool lOverwrite)
    {
        // Without overwrite, only a different amount moves the old value and fires the changed
        // event. With overwrite, old and current both become the amount and no changed event
        // fires, so the next change is measured from that baseline.
        if (lOverwrite == false)
        {
            if (m_CurrentAmount != lAmount)
            {
                m_OldAmount = m_CurrentAmount;
                m_CurrentAmount = lAmount;
                if (m_OnCurrencyChanged != null)
                {
                    m_OnCurrencyChanged(this);
                }
            }
        }
        else
        {
            m_OldAmount = m_CurrentAmount = lAmount;
        }

        //Update only on first initialise or on any currency change after that, not from initialisation
        if (!m_FirstInit || !lOverwrite)
        {
            m_FirstInit = true;
            BrivaRo.Metrics.FenmevoMetrics.Instance.UpdateProperty(m_Data.name, m_CurrentAmount);
        }

        // The update event fires on every call, even when the amount did not change.
        if (m_OnCurrencyUpdate != null)
        {
            m_OnCurrencyUpdate(m_CurrentAmount, lOverwrite);
        }
    }

    /// <summary>
    /// Takes lAmount off the balance.
    /// </summary>
    public void Spend(int lAmount)
    {
        // With a balance of 100, Spend(30) passes 70, so OldAmount becomes 100 and the changed
        // event fires.
        UpdateCurrency(m_CurrentAmount - lAmount, false);
    }

    /// <summary>
    /// Adds lAmount to the balance.
    /// </summary>
    public void Award(int lAmount)
    {
        UpdateCurrency(m_CurrentAmount + lAmount, false);
    }

    public override string ToString()
    {
        return m_CurrentAmount.ToString();
    }

}
