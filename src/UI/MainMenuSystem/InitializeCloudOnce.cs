/*
 * Initializes CloudOnce once per run through SDKManager, waiting for the intro to finish if it is
 * playing. It passes an auto-sign-in preference that is stored locally and rewritten from every
 * sign-in status change. A static flag stops later menu loads from initializing again.
 */
using CloudOnce;
using Railways.SaveSystem;
using Railways.SDK;
using UnityEngine;
namespace Railways.UI.MainMenuSystem {
	public class InitializeCloudOnce : MonoBehaviour {
		static bool InitializedCloudOnce;

		static bool AutoSignIn {
			// On iPhone auto sign-in is always true. Elsewhere it defaults to true until a sign-in
			// change stores false.
			get => UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer || SaveManager.LoadLocal("autoSignin", true); 
			set => SaveManager.SaveLocal("autoSignin", value);
		}

		[SerializeField]
		MainMenuIntro intro;

		void Start() {
			GameDebug.Log($"Sign in local = {AutoSignIn}");

			// The log above still runs on every Start, even after initialization.
			if(InitializedCloudOnce) return;

			if(intro.IntroRunning) {
				intro.OnIntroComplete += InitCloudOnce;
			} else InitCloudOnce();
		}

		void InitCloudOnce() {
			SDKManager.InitializeCloundOnce(AutoSignIn);

			Cloud.OnSignedInChanged += OnSignedInStatusChanged;

			InitializedCloudOnce = true;
		}

		static void OnSignedInStatusChanged(bool signedIn) {
			AutoSignIn = signedIn;
		}
	}
}
