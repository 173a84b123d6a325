// Stand-in for the Firebase Analytics Unity SDK (Firebase.Analytics.FirebaseAnalytics): the collection switch is recorded and printed.
using System.Collections.Generic;
using Stubs;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            AnalyticsLog.Record("firebase", "SetAnalyticsCollectionEnabled", new Dictionary<string, object> { { "enabled", enabled } });
        }
    }
}
