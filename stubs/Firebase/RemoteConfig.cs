// Stand-in for Firebase Remote Config, legacy static API (not the real plug-in): serves the parameters of remote_config.json shipped beside this assembly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        static readonly string[] trueValues = { "1", "true", "t", "yes", "y", "on" };
        readonly string value;

        internal ConfigValue(string value)
        {
            this.value = value;
        }

        public string StringValue => value ?? "";
        public long LongValue => value == null ? 0 : long.Parse(value, CultureInfo.InvariantCulture);
        public double DoubleValue => value == null ? 0 : double.Parse(value, CultureInfo.InvariantCulture);
        public bool BooleanValue => value != null && Array.IndexOf(trueValues, value.ToLowerInvariant()) >= 0;
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> fetched, activated = new Dictionary<string, string>();

        /// <summary>
        /// Firebase fetches from its servers asynchronously. This stub reads only each parameter's
        /// defaultValue from a local file and returns an already finished task, and a missing file
        /// throws here.
        /// </summary>
        public static Task FetchAsync()
        {
            var values = new Dictionary<string, string>();
            using (var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Firebase", "remote_config.json"))))
                foreach (var p in doc.RootElement.GetProperty("parameters").EnumerateObject())
                    values[p.Name] = p.Value.GetProperty("defaultValue").GetProperty("value").GetString();
            fetched = values;
            Debug.Log("[Firebase] Remote config fetched: " + values.Count + " parameters");
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null)
                return false;
            activated = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key) => new ConfigValue(activated.TryGetValue(key, out string v) ? v : null);

        internal static void ResetState()
        {
            fetched = null;
            activated = new Dictionary<string, string>();
        }
    }
}
