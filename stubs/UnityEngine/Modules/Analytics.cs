// Stand-in for UnityEngine.Analytics: events are accepted and not sent anywhere.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics {
    public enum AnalyticsResult {
        Ok = 0,
        NotInitialized = 1,
        AnalyticsDisabled = 2
    }

    public static class Analytics {
        public static bool enabled { get; set; }

        public static AnalyticsResult CustomEvent(string customEventName) { return AnalyticsResult.AnalyticsDisabled; }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.AnalyticsDisabled; }
    }
}
