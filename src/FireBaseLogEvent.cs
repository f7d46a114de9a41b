/*
 * Static pass-throughs to Firebase Analytics LogEvent for events with one float parameter, one
 * string parameter or none.
 */
using UnityEngine;
using Firebase.Analytics;
using Firebase.Database;

public class FireBaseLogEvent
{
   
    public static void LogEventFloatParameter(string eventName, string parameterName, float floatValue)
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName,parameterName,floatValue);
    }
    public static void LogEventStringParameter(string eventName, string parameterName, string stringValue)
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName, parameterName, stringValue);
    }
    public static void LogEventNoParameter(string eventName)
    {
        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName);
    }
}
