using System.Collections.Generic;
using BrivaRo.MiniJSON;

/// <summary>
/// Reads a Google Play receipt as Unity IAP gives it: {"Store", "TransactionID", "Payload"}, where the
/// Payload holds the signed purchase data ("json") and its "signature". A receipt that cannot be
/// read leaves the fields empty, so it fails the store's receipt check.
/// </summary>
public class GooglePurchaseData
{
    public string inAppPurchaseData;
    public string inAppDataSignature;
    public string inAppTransactionID;

    public GooglePurchaseData(string lReceipt)
    {
        Dictionary<string, object> lReceiptData = Json.Deserialize(lReceipt) as Dictionary<string, object>;
        if (lReceiptData != null)
        {
            inAppTransactionID = GetString(lReceiptData, "TransactionID");

            Dictionary<string, object> lPayloadData = Json.Deserialize(GetString(lReceiptData, "Payload")) as Dictionary<string, object>;
            if (lPayloadData != null)
            {
                inAppPurchaseData = GetString(lPayloadData, "json");
                inAppDataSignature = GetString(lPayloadData, "signature");
            }
        }
    }

    private static string GetString(Dictionary<string, object> lData, string lKey)
    {
        object lValue;
        return lData.TryGetValue(lKey, out lValue) ? lValue as string : null;
    }
}
