// Stand-in for Firebase Analytics (Firebase Unity SDK, Firebase.Analytics): nothing is sent anywhere;
// each event is appended as one line ("time name [parameter=value]") to analytics.log under
// UnityEngine.Application.persistentDataPath.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        const string k_FileName = "analytics.log";
        static readonly object s_Lock = new object();

        public static void LogEvent(string name)
        {
            Append(name);
        }

        public static void LogEvent(string name, string parameterName, double parameterValue)
        {
            Append(name + " " + parameterName + "=" + parameterValue.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            Append(name + " " + parameterName + "=" + parameterValue);
        }

        static void Append(string line)
        {
            string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            lock (s_Lock)
            {
                File.AppendAllText(Path.Combine(Application.persistentDataPath, k_FileName), time + " " + line + Environment.NewLine);
            }
        }
    }
}
