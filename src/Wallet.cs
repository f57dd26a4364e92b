/*
 * Owns one Currency per currency type in an array indexed by the type's int value, and applies
 * currency snapshots to them. Each snapshot source, a GSData object or an
 * OP_GAME_END_CONFIRM_DATA, carries an old set and a new set. The old set is applied first as an
 * overwrite to fix the baseline, then the new set as a normal update, so change events report the
 * step from old to new. Currencies can be looked up by type through the array index or by name
 * through a linear search.
 */
using Newtonsoft.Json;
using UnityEngine;
using GameSparks.Core;
using BriviRix;

[JsonObject]
[System.Serializable]
public sealed class Wallet
{
    [SerializeField]
    [JsonProperty]
    private Currency[] m_CurrencyList = new Currency[CurrencyData.TYPE_COUNT];

    public Wallet()
    {
        m_CurrencyList[(int)CurrencyData.eType.SOFT] = new Currency(CurrencyData.SOFT_CURRENCY_DATA);
        m_CurrencyList[(int)CurrencyData.eType.PREMIUM] = new Currency(CurrencyData.PREMIUM_CURRENCY_DATA);
        m_CurrencyList[(int)CurrencyData.eType.TROPHY] = new Currency(CurrencyData.TROPHY_CURRENCY_DATA);
        m_CurrencyList[(int)CurrencyData.eType.XP] = new Currency(CurrencyData.XP_CURRENCY_DATA);
        m_CurrencyList[(int)CurrencyData.eType.GOAL] = new Currency(CurrencyData.GOAL_CURRENCY_DATA);
        m_CurrencyList[(int)CurrencyData.eType.EVENTLIFE] = new Currency(CurrencyData.EVENTLIFE_CURRENCY_DATA);
        m_CurrencyList[(int)CurrencyData.eType.EVENTPROGRESS] = new Currency(CurrencyData.EVENTPROGRESS_CURRENCY_DATA);
        m_CurrencyList[(int)CurrencyData.eType.EVENTLEVEL] = new Currency(CurrencyData.EVENTLEVEL_CURRENCY_DATA);
    }

    public Currency GetCurrency(CurrencyData.eType lType)
    {
        return m_CurrencyList[(int)lType];
    }

    public void UpdateCurrency(GSData lData)
    {
        if (lData != null)
        {
            // Order matters. With Coin at 100 old and 150 new, the first call sets both amounts to
            // 100 without a changed event, and the second moves to 150 with OldAmount 100 and
            // fires it. Reversed, the balance would end at the old value.
            UpdateCurrency(lData.GetGSData("CurrencyOLD"), true);
            UpdateCurrency(lData.GetGSData("CurrencyNEW"), false);
        }
    }

    public void UpdateCurrency(OP_GAME_END_CONFIRM_DATA lGameEndConfirmData)
    {
        if (lGameEndConfirmData != null)
        {
            UpdateCurrency(lGameEndConfirmData.CurrencyOLD, true);
            UpdateCurrency(lGameEndConfirmData.CurrencyNEW, false);
        }
    }

    public void UpdateCurrency(OP_GAME_END_CONFIRM_DATA.CURRENCY_CONTAINER lGameEndCurrency, bool lOverwrite)
    {
        // Each currency is matched to a container field by its name string, and a currency whose
        // name matches none of the eight names is left untouched.
        for (int i = 0; i < m_CurrencyList.Length; i++)
        {
            if (m_CurrencyList[i].Name == CurrencyData.eCurrencyNames.Cash.ToString())
            {
                m_CurrencyList[i].UpdateCurrency(lGameEndCurrency.Cash, lOverwrite);
            }
            else if (m_CurrencyList[i].Name == CurrencyData.eCurrencyNames.Coin.ToString())
            {
                m_CurrencyList[i].UpdateCurrency(lGameEndCurrency.Coin, lOverwrite);
            }
            else if (m_CurrencyList[i].Name == CurrencyData.eCurrencyNames.Goal.ToString())
            {
                m_CurrencyList[i].UpdateCurrency(lGameEndCurrency.Goal, lOverwrite);
            }
            else if (m_CurrencyList[i].Name == CurrencyData.eCurrencyNames.Trophy.ToString())
            {
                m_CurrencyList[i].UpdateCurrency(lGameEndCurrency.Trophy, lOverwrite);
            }
            else if (m_CurrencyList[i].Name == CurrencyData.eCurrencyNames.XP.ToString())
            {
                m_CurrencyList[i].UpdateCurrency(lGameEndCurrency.XP, lOverwrite);
            }
            else if (m_CurrencyList[i].Name == CurrencyData.eCurrencyNames.EventLife.ToString())
            {
                m_CurrencyList[i].UpdateCurrency(lGameEndCurrency.EventLife, lOverwrite);
            }
            else if (m_CurrencyList[i].Name == CurrencyData.eCurrencyNames.EventProgress.ToString())
            {
                m_CurrencyList[i].UpdateCurrency(lGameEndCurrency.EventProgress, lOverwrite);
            }
            else if (m_CurrencyList[i].Name == CurrencyData.eCurrencyNames.EventLevel.ToString())
            {
                m_CurrencyList[i].UpdateCurrency(lGameEndCurrency.EventLevel, lOverwrite);
            }

        }
    }

    public void UpdateCurrency(GSData lCurrencies, bool lOverwrite)
    {
        if (lCurrencies != null)
        {
            for (int i = 0; i < m_CurrencyList.Length; i++)
            {
                // Only currencies whose name appears as a key are updated; the others keep their
                // amounts.
                if (lCurrencies.ContainsKey(m_CurrencyList[i].Name))
                {
                    m_CurrencyList[i].UpdateCurrency(lCurrencies.GetInt(m_CurrencyList[i].Name).Value, lOverwrite);
                }                
            }
        }
    }

    /// <summary>
    /// Compares names exactly, with case, and returns null when no currency has that name.
    /// </summary>
    public Currency GetCurrency(string lName)
    {
        for (int i = 0; i < m_CurrencyList.Length; i++)
        {
            if (m_CurrencyList[i].Name == lName)
            {
                return m_CurrencyList[i];
            }
        }

        return null;
    }
}
