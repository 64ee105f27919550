// Stand-in for CloudOnce (not the real plug-in): local sign-in (no account) and achievements recorded and logged.
using CloudOnce.Internal;
using CloudOnce.Internal.Providers;
using UnityEngine;
using UnityEngine.Events;

namespace CloudOnce
{
    public enum PersistenceType { Latest, Highest }

    public static class Cloud
    {
        public static event UnityAction<bool> OnSignedInChanged;
        public static event UnityAction<bool> OnCloudLoadComplete;
        public static event UnityAction<string[]> OnNewCloudValues;

        public static bool IsSignedIn { get; private set; }
        public static GenericAchievementsWrapper Achievements { get; } = new GenericAchievementsWrapper();
        public static ICloudStorageProvider Storage { get; } = new LocalCloudStorage();

        public static void Initialize(bool activateCloudSave = true, bool autoSignIn = true, bool autoCloudLoad = true)
        {
            Debug.Log("[CloudOnce] Initialized");
            if (autoSignIn)
                SignIn(autoCloudLoad);
        }

        /// <summary>
        /// Sign-in in this stub always succeeds at once, with no account or network, whereas
        /// CloudOnce signs in through the platform's game service, which can fail.
        /// </summary>
        public static void SignIn(bool autoCloudLoad = true, UnityAction<bool> callback = null)
        {
            if (!IsSignedIn)
            {
                IsSignedIn = true;
                Debug.Log("[CloudOnce] Signed in (local player)");
                OnSignedInChanged?.Invoke(true);
            }
            callback?.Invoke(true);
            if (autoCloudLoad)
                OnCloudLoadComplete?.Invoke(true);
        }

        public static void SignOut()
        {
            if (!IsSignedIn)
                return;
            IsSignedIn = false;
            Debug.Log("[CloudOnce] Signed out");
            OnSignedInChanged?.Invoke(false);
        }

        // Test isolation: forgets the values in memory (reread from the file), signs out, clears achievements.
        public static void ResetState()
        {
            IsSignedIn = false;
            GenericAchievementsWrapper.Unlocked.Clear();
            GenericAchievementsWrapper.OverlaysShown = 0;
            LocalCloudStorage.Forget();
        }
    }
}
