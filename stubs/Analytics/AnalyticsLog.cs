// Stand-in helper shared by the analytics SDK stand-ins (DevToDev, AppMetrica, Firebase, the maker's analytics): the record of every event sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Stubs
{
    public static class AnalyticsLog
    {
        /// <summary>Each event as "&lt;sdk&gt; &lt;event&gt; &lt;params&gt;", in the order sent.</summary>
        public static readonly List<string> events = new List<string>();

        public static void Record(string sdk, string eventName, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            string line = sdk + " " + eventName + " " + Format(parameters);
            events.Add(line);
            Console.WriteLine("[analytics] " + line);
        }

        // Nested dictionaries print as nested braces: {action: {label: value}}.
        static string Format(object value)
        {
            var map = value as IEnumerable<KeyValuePair<string, object>>;
            if (map != null)
                return "{" + string.Join(", ", map.Select(p => p.Key + ": " + Format(p.Value))) + "}";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
