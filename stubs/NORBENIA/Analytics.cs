// Stand-in for the maker's in-house analytics (NORBENIA.Analytic): events are recorded and printed.
using System.Collections.Generic;
using Stubs;

namespace NORBENIA.Analytic
{
    public class Analytics
    {
        public static readonly Analytics instance = new Analytics();

        public void CustomEvent(string eventName, Events.CustomEventParams eventParams)
        {
            AnalyticsLog.Record("norbenia", eventName, eventParams.values);
        }
    }
}

namespace NORBENIA.Analytic.Events
{
    public class CustomEventParams
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void AddParam(string key, string value)
        {
            values[key] = value;
        }
    }
}
