/*
 * Drives a congratulations panel with two buttons. One opens a store page chosen by the runtime
 * platform and the other only dismisses. Both hide the panel first and then notify OnClosed.
 */
using System;
using UnityEngine;
namespace Railways.UI {
	public class CongratulationsScreen : MonoBehaviour {
		public Action OnClosed { get; set; }
		public void OnClick_AppStore() {
			if(Application.platform == RuntimePlatform.Android) {
				Application.OpenURL("market://developer?id=ExampleStudio");
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer) {
				Application.OpenURL("itms-apps:itunes.apple.com/app/crossy-road-endless-arcade/id924373886");
			}
			else {
				// On platforms other than Android and iPhone nothing is opened and only a log line
				// is written, but the panel still closes below.
				Debug.Log("Please Add link for current platform.");
			}
			
			gameObject.SetActive(false);
			
			// Deactivation happens before the callback, so a handler that reactivates the panel is
			// not undone.
			OnClosed?.Invoke();
		}

		public void OnClick_Thanks() {
			gameObject.SetActive(false);
			
			OnClosed?.Invoke();
		}
	}
}
