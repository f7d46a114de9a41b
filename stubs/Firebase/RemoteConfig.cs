// Stand-in for the Firebase Remote Config SDK (Firebase.RemoteConfig): only ConfigValue, the value
// that RemoteConfigWrapper.GetValue hands back. There is no Firebase server here, so every value is
// one of the game's own defaults (RemoteConfigWrapper) and nothing is fetched over the network.
using System;
using System.Globalization;

namespace Firebase.RemoteConfig
{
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
