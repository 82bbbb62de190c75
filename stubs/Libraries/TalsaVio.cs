// Stand-ins for the TalsaVio libraries: analytics that record each event in the log, and remote
// settings whose promo link is a setting (environment variable TOWN_PROMO_URL).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalsaVio
{
    public static class TalsaVioRemoteSettings
    {
        public static string PromoPopupUrl => Environment.GetEnvironmentVariable("TOWN_PROMO_URL") ?? "";
    }
}

namespace TalsaVio.Analytics
{
    public static class AnalyticsController
    {
        public static void TrackEvent(string eventName, Dictionary<string, object> eventParameters) =>
            Debug.Log($"[analytics] {eventName} {{{string.Join(", ", eventParameters.Select(p => $"{p.Key}={p.Value}"))}}}");
    }
}

namespace TalsaVio.Util { internal static class Namespace { } }
