// Stand-in for the AppMetrica Unity plugin (global AppMetrica.Instance): events are recorded and printed.
using System.Collections.Generic;
using Stubs;

public class AppMetrica
{
    public static readonly AppMetrica Instance = new AppMetrica();

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        AnalyticsLog.Record("appmetrica", message, parameters);
    }
}
