/*
 * A credits overlay shown and hidden by toggling a CanvasGroup and an optional message object.
 * While it is visible, the exit button fades in and the home button fades out, and hiding reverses
 * this. The exit button closes the overlay only while the group is interactable.
 */
using System;
using UnityEngine;


namespace Railways.UI.MainMenuSystem {
	public class CreditsScreen : MonoBehaviour {
		[SerializeField]
		CanvasGroup group;

		[SerializeField]
		GameObject messageScreen;

		[SerializeField]
		UIButton exitButton;

		[SerializeField]
		UIButton homeButton;

		void Start() {
			if(exitButton) {
				// The check runs at click time, so clicks on the faded-out exit button after Hide
				// are ignored.
				exitButton.OnClick += ()=> IfActivePerformAction(Hide);
			}
		}

		void IfActivePerformAction(Action action) {
			if(group.interactable)
				action.Invoke();
		}

		public void Show() {
			if(messageScreen)
				messageScreen.SetActive(true);

			ToggleCanvasGroup(true);
			ShowExitButton();
		}

		public void Hide() {
			if(messageScreen)
				messageScreen.SetActive(false);

			ToggleCanvasGroup(false);
			HideExitButton();
		}

		void ShowExitButton() {
			if(exitButton) {
				exitButton.FadeIn();
			}

			if(homeButton) {
				homeButton.FadeOut();
			}
		}

		void HideExitButton() {
			if(exitButton) {
				exitButton.FadeOut();
			}

			if(homeButton) {
				homeButton.FadeIn();
			}
		}

		/// <summary>
		/// Alpha, interactable and raycast blocking are set together, so a hidden group neither
		/// shows nor takes input. An unassigned group makes this a no-op.
		/// </summary>
		void ToggleCanvasGroup(bool value) {
			if(group) {
				group.alpha = value ? 1 : 0;
				group.interactable = value;
				group.blocksRaycasts = value;
			}
		}
	}
}
