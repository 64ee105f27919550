/*
 * A popup that shows its child object the first time Init runs for a given save key and hides it
 * afterwards. The debug flag forces it to show every time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Railways.SaveSystem;

namespace Railways.UI.Popup {

	public class ShowMessagePopup : PopupScreenBase {
		[SerializeField]
		GameObject child;

		[SerializeField]
		string saveCode;

		[SerializeField]
		bool debug;

		public override void Init() {
			// The key is saved as true right after showing, so the next Init hides the popup.
			if(!SaveManager.LoadLocal(saveCode, false) || debug) {
				Show();

				SaveManager.SaveLocal(saveCode, true);
			} else Hide();
		}

		public override void Show() {
			base.Show();
			child.SetActive(true);
		}

		public override void Hide() {
			base.Hide();
			child.SetActive(false);
		}
	}
}
