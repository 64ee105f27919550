// Stand-in for the Firebase Unity SDK's app (not the real plug-in): dependencies always available, nothing leaves the machine.
using System.Threading.Tasks;
using Firebase.Analytics;
using Firebase.RemoteConfig;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);

        public static FirebaseApp Create()
        {
            Debug.Log("[Firebase] App created");
            return new FirebaseApp();
        }

        // Test isolation: clears the analytics log and the fetched remote config.
        public static void ResetState()
        {
            FirebaseAnalytics.ResetState();
            FirebaseRemoteConfig.ResetState();
        }
    }
}
