// Stand-in for Firebase Analytics (not the real plug-in): events and their parameters are recorded and logged.
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; }
        public object Value { get; }

        Parameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public Parameter(string parameterName, string parameterValue) : this(parameterName, (object)parameterValue) { }
        public Parameter(string parameterName, long parameterValue) : this(parameterName, (object)parameterValue) { }
        public Parameter(string parameterName, double parameterValue) : this(parameterName, (object)parameterValue) { }

        public override string ToString() => Name + "=" + Value;
    }

    public static class FirebaseAnalytics
    {
        static bool collectionEnabled = true;
        /// <summary>
        /// LoggedEvents has no counterpart in Firebase Analytics. It keeps every accepted event in
        /// memory until ResetState.
        /// </summary>
        public static readonly List<(string Name, Parameter[] Parameters)> LoggedEvents = new List<(string, Parameter[])>();

        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            if (!collectionEnabled)
                return;
            LoggedEvents.Add((name, parameters));
            Debug.Log("[Firebase] Analytics event " + name + "(" + string.Join<Parameter>(", ", parameters) + ")");
        }

        public static void SetAnalyticsCollectionEnabled(bool enabled) => collectionEnabled = enabled;

        internal static void ResetState()
        {
            collectionEnabled = true;
            LoggedEvents.Clear();
        }
    }
}
