/*
 * Wires a privacy-policy panel to this popup. Its close event hides the popup, and Init decides
 * whether to show it now or hide it, recording the shown state in a local save.
 */
using UnityEngine;
using Railways.SaveSystem;

namespace Railways.UI.Popup {
	public class ShowPrivacyPolicy : PopupScreenBase {
		const string SHOWN_PP_KEY = "privacy";

		[SerializeField]
		PrivacyPolicy privacyPolicy;

		[SerializeField]
		bool debug;

		bool ShownPrivayPolicy {
			// The getter returns true without reading the save, so in Init Show runs only when
			// debug is set. The setter still writes the key.
			get => true;
			set => SaveManager.SaveLocal(SHOWN_PP_KEY, value);
		}

		public override void Init() {
			if(debug) {
				Debug.Log("Privacy Policy Initialized Initialized");
				Debug.Log($"Shown Privacy Policy = {ShownPrivayPolicy}");
			}

			// Subscribed on each Init call, so repeated Init calls add the handler again.
			privacyPolicy.OnClosed += Hide;

			if(!ShownPrivayPolicy || debug) {
				Show();
				ShownPrivayPolicy = true;
			} else Hide();
		}

		public override void Show() {
			base.Show();
			privacyPolicy.gameObject.SetActive(true);
		}

		public override void Hide() {
			base.Hide();
			privacyPolicy.gameObject.SetActive(false);
		}

		[ContextMenu("Reset Shown Privacy Policy")]
		void ResetShownPrivacyPolicy() {
			ShownPrivayPolicy = false;
		}
	}
}
