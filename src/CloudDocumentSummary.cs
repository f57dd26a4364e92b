/*
 * Fills four labels from a cloud document, but only when its content has a "PlayerWalletData"
 * entry. That entry is deserialized from JSON into a Wallet. The document timestamp and the soft,
 * premium and trophy currency amounts are then written to the labels. Documents without the key
 * leave every label as it was.
 */
using EvneDor.CloudDocument.Core;
using Newtonsoft.Json;
using System;
using UnityEngine;

public class CloudDocumentSummary : MonoBehaviour
{
    /// <summary>
    /// Puts the time with its AM/PM marker on the first line, then day/month/year on a second line
    /// of the label.
    /// </summary>
    private const string DATE_FORMAT = "h:mm:ss tt\ndd/MM/yyyy";

    [SerializeField] private UILabel m_TimeLabel;
    [SerializeField] private UILabel m_TrophyLabel;
    [SerializeField] private UILabel m_CoinsLabel;
    [SerializeField] private UILabel m_CashLabel;

    public void Display(CloudDocument lDocument)
    {
        if(lDocument.Content.ContainsKey("PlayerWalletData"))
        {
            // The entry is expected to hold JSON text; `as string` yields null for any value that
            // is not a string.
            Wallet lWallet = LoadData<Wallet>(lDocument.Content["PlayerWalletData"] as string);

            m_TimeLabel.text = EvneDor.FuzzNetTime.Convert(lDocument.Timestamp, DateTimeKind.Utc).ToString(DATE_FORMAT);
            m_CoinsLabel.text = lWallet.GetCurrency(CurrencyData.eType.SOFT).CurrentAmount.ToString();
            m_CashLabel.text = lWallet.GetCurrency(CurrencyData.eType.PREMIUM).CurrentAmount.ToString();
            m_TrophyLabel.text = lWallet.GetCurrency(CurrencyData.eType.TROPHY).CurrentAmount.ToString();
        }
    }

    /// <summary>
    /// Returns null for null or empty text. Otherwise it deserializes with type-name handling off,
    /// so no $type metadata chooses concrete types, and date values are read as UTC.
    /// </summary>
    private T LoadData<T>(string lJson) where T : class
    {
        if(!string.IsNullOrEmpty(lJson))
        {
            T lClass = JsonConvert.DeserializeObject<T>(lJson,
                                                        new JsonSerializerSettings
                                                        {
                                                            TypeNameHandling = TypeNameHandling.None,
                                                            DateTimeZoneHandling = DateTimeZoneHandling.Utc
                                                        });
            return lClass;
        }

        return null;
    }
}
