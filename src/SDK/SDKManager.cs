/*
 * Central entry point for starting third-party SDKs: CloudOnce sign-in and cloud saves, Facebook,
 * Firebase and Tenjin, each guarded so repeat calls do nothing. CloudOnce events are re-exposed as
 * plain actions. Both a finished cloud load and newly arrived cloud values are reported as
 * OnCloudSaveFileLoaded. The privacy opt-in and opt-out methods start Tenjin and Facebook first,
 * then switch Tenjin tracking and Facebook advertiser ID collection together.
 */
using UnityEngine;
using Facebook.Unity;

namespace Railways.SDK
{
    public static class SDKManager
    {
        private static BaseTenjin tenjin;
        public static bool CloudOnceIntialized { get; private set; }
        public static bool FacebookInitialized => FB.IsInitialized;
        public static bool FirebaseInitialized { get; private set; }
        public static bool TenjinInitialized => tenjin != null;

        public static System.Action<bool> OnSignedInStatusChange { get; set; }
        public static System.Action OnCloudSaveFileLoaded { get; set; }

        public static void InitializeCloundOnce(bool autoSignIn)
        {
            if (CloudOnceIntialized)
            {
                return;
            }

            CloudOnce.Cloud.Initialize(true, false, true);
            CloudOnce.Cloud.OnSignedInChanged += success =>
            {
                // Handlers are read when the event fires, so subscribers added after
                // initialization still receive it.
                OnSignedInStatusChange?.Invoke(success);
            };

            CloudOnce.Cloud.OnCloudLoadComplete += success =>
            {
                // The success flag is dropped, so listeners are notified even when the cloud load
                // failed.
                OnCloudSaveFileLoaded?.Invoke();
            };
            CloudOnce.Cloud.OnNewCloudValues += changes =>
            {
                OnCloudSaveFileLoaded?.Invoke();
            };

            if (autoSignIn)
            {
                CloudOnce.Cloud.SignIn();
            }

            CloudOnceIntialized = true;
            GameDebug.Log("Cloud Once Initiated");
        }

        public static void InitializeFacebook()
        {
            if (!FB.IsInitialized)
            {
                // FB.Init is asynchronous, and ActivateApp runs in its callback.
                // FacebookInitialized may still be false right after this call.
                GameDebug.Log("Facebook Initiated");
                FB.Init(() =>
                {
                    FB.ActivateApp();
                    GameDebug.Log("Facebook Activated");
                });
            }
        }

        public static void InitializeFirebase()
        {
            if (FirebaseInitialized)
            {
                return;
            }

            Firebase.Init();
            // This flag only records that Init was requested; actual readiness is
            // Firebase.Initialized.
            FirebaseInitialized = true;
        }

        public static void InitializeTenjin()
        {
            if (!tenjin)
            {
                tenjin = Tenjin.getInstance("YOUR_TENJIN_API_KEY");
                tenjin.Connect();
                GameDebug.Log("Tenjin Initiated");
            }
        }

        public static void PrivacyPolicy_OptOut()
        {
            InitializeTenjin();
            InitializeFacebook();
            if (tenjin)
            {
                tenjin.OptOut();
            }

            // If Facebook is still initializing, the advertiser ID setting is skipped for this
            // call.
            if (FB.IsInitialized)
            {
                FB.Mobile.SetAdvertiserIDCollectionEnabled(false);
            }
        }

        public static void PrivacyPolicy_OptIn()
        {
            InitializeTenjin();
            InitializeFacebook();
            if (tenjin)
            {
                tenjin.OptIn();
            }

            if (FB.IsInitialized)
            {
                FB.Mobile.SetAdvertiserIDCollectionEnabled(true);
            }
        }

    }
}
