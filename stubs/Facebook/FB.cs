// Stand-in for the Facebook SDK for Unity (not the real plug-in): calls are recorded and logged, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool? AdvertiserIDCollectionEnabled { get; private set; }
        public static readonly List<(string Name, float? ValueToSum, Dictionary<string, object> Parameters)> LoggedEvents =
            new List<(string, float?, Dictionary<string, object>)>();

        /// <summary>
        /// The real FB.Init finishes asynchronously. This stub marks the SDK initialized and runs
        /// the callback at once, before Init returns.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            Debug.Log("[Facebook] Initialized");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Debug.Log("[Facebook] App activated");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add((logEvent, valueToSum, parameters));
            string args = parameters == null ? "" : string.Join(", ", parameters);
            Debug.Log("[Facebook] App event " + logEvent + "(" + args + ")");
        }

        public static void ResetState()
        {
            IsInitialized = false;
            AdvertiserIDCollectionEnabled = null;
            LoggedEvents.Clear();
        }

        public static class Mobile
        {
            public static void SetAdvertiserIDCollectionEnabled(bool advertiserIDCollectionEnabled)
            {
                AdvertiserIDCollectionEnabled = advertiserIDCollectionEnabled;
                Debug.Log("[Facebook] Advertiser ID collection " + (advertiserIDCollectionEnabled ? "enabled" : "disabled"));
            }
        }
    }
}
