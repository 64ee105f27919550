/*
 * Sets up a rate-us popup. Unless a local "don't show again" flag is saved, it wires the rate and
 * close events and runs a check once remote config data is fetched. The check shows the popup when
 * unlocked levels reach a first threshold, and again at first plus frequency. A saved key per
 * threshold stops each one from repeating.
 */
using Railways.SaveSystem;
using Railways.SDK;
using Railways.SDK.RemoteConfig;
using UnityEngine;
namespace Railways.UI.Popup {
	using static RemoteConfigData;
	public class ShowRateUs : PopupScreenBase {
		const string SV_ShowFirst = "rateus_first";
		const string SV_ShowFrequency = "rateus_lvl-";
		const string SV_DONT_SHOW_AGAIN = "blockRateUs";

		[SerializeField]
		RateUs rateusScreen;

		[SerializeField]
		bool debug;
		static bool _initialized;

		public override void Init() {
			if(!SaveManager.LoadLocal<bool>(SV_DONT_SHOW_AGAIN, false)) {
				AddDontShowAgainEvent();
				AddRateUsEvent();
				AddFirebaseEvent();
			}

			if(debug) {
				Debug.Log("Show Rate Us Initialized");
				// In debug mode the popup is shown immediately, separate from the remote config
				// check.
				Show();
			} else Hide();
		}

		void AddDontShowAgainEvent() {
			rateusScreen.OnClickRateUs += () => {
				SaveManager.SaveLocal(SV_DONT_SHOW_AGAIN, true);
			};
		}

		void AddRateUsEvent() {
			rateusScreen.OnClosed += Hide;
		}

		void AddFirebaseEvent() {
			// Firebase is initialized and subscribed once per run through the static flag. Later
			// instances run the check directly if data is already fetched, and hide otherwise.
			if(!_initialized) {
				SDKManager.InitializeFirebase();
				Railways.SDK.Firebase.OnDataFetched += CheckIfToShow;
				_initialized = true;
			} else {
				if(Railways.SDK.Firebase.DataFetched) {
					CheckIfToShow();
				} else Hide();
			}
		}

		void CheckIfToShow() {
			// The Unity object check returns early when this component's object has been
			// destroyed, since the subscription above outlives the first instance.
			if(!gameObject)
				return;

			int unlockedLevels = TimedModeLevelSave.UnlockedLevels;
			int rateUsFirst = (int)Rate_Us_First.Value;
			// For example, with a first value of 5 and a frequency of 3, the second threshold is
			// 8, and its saved key becomes "rateus_lvl-8".
			int rateUsFirstFreq = rateUsFirst + (int)Rate_Us_Frequency.Value;

			bool showFirst = SaveManager.LoadLocal(SV_ShowFirst, false);
			bool showSecond = SaveManager.LoadLocal($"{SV_ShowFrequency}{rateUsFirstFreq}", false);

			// Only one branch runs per check, so reaching both thresholds at once shows the first
			// prompt now and leaves the second for a later check.
			if(unlockedLevels >= rateUsFirst && !showFirst) {
				Show();
				SaveManager.SaveLocal(SV_ShowFirst, true);
			} else if(unlockedLevels >= rateUsFirstFreq && !showSecond) {
				Show();
				SaveManager.SaveLocal($"{SV_ShowFrequency}{rateUsFirstFreq}", true);
			}
		}

		public override void Show() {
		}
	}
}
