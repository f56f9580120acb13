// Stand-in for the Google Analytics plug-in: events are dropped, nothing is recorded or sent.
public static class GoogleAnalytics {
    public static void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
    }
}
