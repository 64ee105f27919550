/*
 * Wraps Firebase startup. Init checks and fixes native dependencies asynchronously, then creates
 * the app, enables analytics collection and starts a Remote Config fetch on a separate task.
 * Initialized is set only after the dependencies resolve, and ErrorDetected blocks any later retry
 * once resolution fails. OnDataFetched fires when fetched values are activated, and a handler
 * assigned after that point is invoked immediately by the setter.
 */
using UnityEngine;
using Firebase;

namespace Railways.SDK
{
    public static class Firebase
    {
        public static bool Initialized { get; set; }
        public static bool DataFetched { get; set; }
        private static bool ErrorDetected { get; set; }
        private static bool FetchingDependencies { get; set; }

        private static System.Action _OnDataFeteched;
        public static System.Action OnDataFetched
        {
            get
            {
                return _OnDataFeteched;
            }
            set
            {
                _OnDataFeteched = value;
                // The setter invokes the whole delegate list, so with += every handler already
                // registered runs again as well.
                if (DataFetched && OnDataFetched != null)
                {
                    OnDataFetched.Invoke();
                }
            }
        }

        public static void Init()
        {
            // These three flags make repeat calls do nothing while a check is in flight, after
            // success, and after failure.
            if (Initialized || ErrorDetected || FetchingDependencies)
            {
                return;
            }
            ProperlyIntializeFirebase();
        }

        private static void ProperlyIntializeFirebase()
        {
            FetchingDependencies = true;

            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                FetchingDependencies = false;

                DependencyStatus dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                    var app = FirebaseApp.Create();
                    Debug.Log("Firebase Initiated");


                    global::Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);


                    // Initialized is set once the fetch task has started, not once it finishes.
                    // Code that needs remote values must wait for OnDataFetched.
                    new System.Threading.Tasks.Task(InitFirebaseRemoteConfig).Start();

                    Initialized = true;
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                    ErrorDetected = true;
                }
            });
        }

        private static async void InitFirebaseRemoteConfig()
        {
            await global::Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync();

            global::Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();


            // DataFetched is set before the handlers run, so handlers added from now on fire
            // through the setter instead.
            DataFetched = true;
            OnDataFetched?.Invoke();
        }

    }
}
