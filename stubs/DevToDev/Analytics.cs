// Stand-in for the DevToDev v1 Unity SDK (DevToDev.Analytics, DevToDev.CustomEventParams): events are recorded and printed.
using System.Collections.Generic;
using Stubs;

namespace DevToDev
{
    public static class Analytics
    {
        public static void CustomEvent(string eventName)
        {
            AnalyticsLog.Record("devtodev", eventName, new Dictionary<string, object>());
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            AnalyticsLog.Record("devtodev", eventName, eventParams.values);
        }

        public static void Tutorial(int step)
        {
            AnalyticsLog.Record("devtodev", "Tutorial", new Dictionary<string, object> { { "step", step } });
        }

        public static void RealPayment(string transactionId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            AnalyticsLog.Record("devtodev", "RealPayment", new Dictionary<string, object>
            {
                { "transactionId", transactionId }, { "price", inAppPrice }, { "name", inAppName }, { "currency", inAppCurrencyISOCode }
            });
        }
    }

    public class CustomEventParams
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddParam(string key, int value)
        {
            values[key] = value;
        }

        public void AddParam(string key, string value)
        {
            values[key] = value;
        }
    }
}
