/*
 * Forwards store purchases, session connects and consent choices to the Tenjin SDK, with each call
 * getting the SDK instance through the same constant key.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Dalmevan.Sauce.Internal.Analytics
{
    [System.Serializable]
    class GooglePayload
    {
        public string json;
        public string signature;
    }

    /// <summary>
    /// JsonUtility fills fields by exact name, so these must match the keys in the receipt JSON.
    /// </summary>
    [System.Serializable]
    class StoreReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    public class TenjinWrapper
    {
        const string TenjinApiKey = "YOUR_TENJIN_API_KEY";
        
        internal static void TrackTenjinCustomEvent(string eventName)
        {
        }

        internal static void TrackTenjinPurchase(Product product)
        {
            var receipt = JsonUtility.FromJson<StoreReceipt>(product.receipt);
            var title = product.definition.id;
            var currencyCode = product.metadata.isoCurrencyCode;
            // Each tracked purchase is reported as a single unit.
            int quantity = 1;
            // The decimal price is narrowed to float here.
            float unitPrice = (float)product.metadata.localizedPrice;
            // The receipt's Payload is itself a JSON string, so it is parsed a second time to get
            // the json and signature.
            var googlePayload = JsonUtility.FromJson<GooglePayload>(receipt.Payload);

            Tenjin.getInstance(TenjinApiKey).Transaction(title, currencyCode, quantity, unitPrice, null, googlePayload.json, googlePayload.signature);
        }

        internal static void Connect()
        {
            Tenjin.getInstance(TenjinApiKey).Connect();
        }

        internal static void SetConsent(bool value)
        {
            // True opts in; false opts out.
            if (value)
            {
                Tenjin.getInstance(TenjinApiKey).OptIn();
            }
            else
            {
                Tenjin.getInstance(TenjinApiKey).OptOut();
            }
        }
    }
}
