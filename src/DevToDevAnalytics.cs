/// <summary>
/// Sends a devtodev custom event with its parameters, or a bare event when there are none.
/// </summary>
public static class DevToDevAnalytics
{
    public static void CustomEvent(string eventName, params DevToDevParam[] parameters)
    {
        if (parameters.Length == 0)
        {
            DevToDev.Analytics.CustomEvent(eventName);
            return;
        }

        var eventParams = new DevToDev.CustomEventParams();
        foreach (var param in parameters)
        {
            if (param.value is int)
                eventParams.AddParam(param.name, (int)param.value);
            else
                eventParams.AddParam(param.name, (string)param.value);
        }
        DevToDev.Analytics.CustomEvent(eventName, eventParams);
    }
}
