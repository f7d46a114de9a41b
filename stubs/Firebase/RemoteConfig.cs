// Stand-in for the Firebase Remote Config SDK (Firebase.RemoteConfig): the config the project's
// console would serve, active from the start, over the game's own defaults (RemoteConfigWrapper).
// There is no Firebase server here: the only served value is the REST server's address, from the
// VELDANIA_API_URL setting (else the REST stand-in's own address on this machine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public sealed class FirebaseRemoteConfig
    {
        static FirebaseRemoteConfig s_Default;

        readonly Dictionary<string, string> m_Served = new Dictionary<string, string>();
        readonly Dictionary<string, string> m_Defaults = new Dictionary<string, string>();

        public static FirebaseRemoteConfig DefaultInstance
        {
            get { return s_Default ?? (s_Default = new FirebaseRemoteConfig()); }
        }

        FirebaseRemoteConfig()
        {
            string domain = Environment.GetEnvironmentVariable("VELDANIA_API_URL");
            m_Served["domain_veldania"] = string.IsNullOrEmpty(domain) ? "http://127.0.0.1:5080" : domain;
        }

        public Task SetDefaultsAsync(IDictionary<string, object> defaults)
        {
            foreach (KeyValuePair<string, object> pair in defaults)
                m_Defaults[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            return Task.CompletedTask;
        }

        /// <summary>The served value, else the default; a key with neither is empty.</summary>
        public ConfigValue GetValue(string key)
        {
            string value;
            if (!m_Served.TryGetValue(key, out value)) m_Defaults.TryGetValue(key, out value);
            return new ConfigValue(value);
        }
    }

    /// <summary>
    /// One config value, kept as its text like the SDK's; the typed getters parse it the same way
    /// (invariant culture, "1"/"true" is true).
    /// </summary>
    public struct ConfigValue
    {
        readonly string m_Value;

        /// <summary>Stand-in only: the SDK builds its values itself.</summary>
        public ConfigValue(string value)
        {
            m_Value = value ?? "";
        }

        public string StringValue { get { return m_Value ?? ""; } }

        public long LongValue { get { return Convert.ToInt64(StringValue, CultureInfo.InvariantCulture); } }

        public double DoubleValue { get { return Convert.ToDouble(StringValue, CultureInfo.InvariantCulture); } }

        public bool BooleanValue
        {
            get { return StringValue == "1" || string.Equals(StringValue, "true", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
