/*
 * Exit confirmation: Yes quits the application and No hides the popup; Show and Hide also toggle
 * the panel, and the popup's own object stays active after Hide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.Popup {
	public class ShowExitPopup : PopupScreenBase {
		[SerializeField]
		GameObject panel;

		[SerializeField]
		Button yesButton;

		[SerializeField]
		Button noButton;

		void Awake() {
			yesButton.onClick.AddListener(Application.Quit);
			noButton.onClick.AddListener(Hide);
		}

		public override void Show() {
			base.Show();
			panel.SetActive(true);
		}

		public override void Hide() {
			base.Hide();
			panel.SetActive(false);
		}
	}
}
