using Firebase.Analytics;

/// <summary>
/// One entry point for analytics events; without a parameter name only the event is logged.
/// </summary>
public class AnalyticsAssistant {

    public static void LogEvent(string name, string param = null, double value = 1) {
        if (string.IsNullOrEmpty(param))
            FirebaseAnalytics.LogEvent(name);
        else
            FirebaseAnalytics.LogEvent(name, param, value);
    }

}
