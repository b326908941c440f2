// Stand-in for Unity Analytics (UnityEngine.Analytics): an analytics service, so each event is
// logged to the console and sent nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics event " + customEventName + ": " + string.Join(", ", eventData));
        }

        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Debug.Log("Analytics transaction " + productId + ": " + amount + " " + currency);
        }
    }
}
