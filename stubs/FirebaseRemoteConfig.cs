// Plain stand-in for Firebase Remote Config: serves the default values that the app sets; fetches nothing.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        public string StringValue { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, object> defaults = new();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            foreach (var pair in values)
            {
                defaults[pair.Key] = pair.Value;
            }
        }

        /// <summary>An unknown key gives an empty string.</summary>
        public static ConfigValue GetValue(string key) =>
            new ConfigValue {StringValue = defaults.TryGetValue(key, out var value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : ""};
    }
}
