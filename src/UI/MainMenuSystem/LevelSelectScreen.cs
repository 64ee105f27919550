/*
 * The level-select screen. It becomes interactable and fades in its home button and arrows when
 * the camera arrives there, and does the reverse when the camera leaves. Swipe right, the left
 * arrow and the home button all send the camera back to the main menu. It also keeps the selected
 * level in static state backed by a local save, and can open directly on this screen after a
 * reload.
 */
using Railways.SaveSystem;
using UnityEngine;

namespace Railways.UI.MainMenuSystem {
	public class LevelSelectScreen : BaseUIScreen {
		const string SAVE_CODE = "lastPlayedLevel";

		[SerializeField]
		UIButton homeButton;

		/// <summary>
		/// Static, so a flag set by ViewLevelSelect before a scene load survives until the next
		/// Start reads it.
		/// </summary>
		static bool StartOnLevelSelect { get; set; } = false;
		public static int SelectedLevel { get; private set; } = 1;

		public static void ViewLevelSelect() {
			StartOnLevelSelect = true;
		}

		public static void SetSelectedLevel(int levelIndex) {
			SelectedLevel = levelIndex;
			SaveManager.SaveLocal(SAVE_CODE, SelectedLevel);
		}

		protected override void Awake() {
			// The base Awake wires camera, gesture and arrow events before the home button is
			// wired and the saved level is loaded.
			base.Awake();

			if(homeButton)
				AddButtonEvent();

			// Defaults to level 1 when nothing is saved. This overwrites any value set earlier in
			// the run with the saved one.
			SelectedLevel = SaveManager.LoadLocal(SAVE_CODE, 1);
		}

		void Start() {
			// The zero-duration move jumps straight to level select. The flag is cleared so later
			// menu loads start normally.
			if(StartOnLevelSelect) {
				cameraMovement.QuickMoveToLevelSelectScreen();
				StartOnLevelSelect = false;
			}
		}

		protected override void AddCameraEvent() {
			cameraMovement.OnLevelSelect += MakeInteractable;
			cameraMovement.OnLevelSelect += FadeInHomeButton;

			cameraMovement.OnLeavingLevelSelect += DisableInteractable;
			cameraMovement.OnLeavingLevelSelect += FadeOutHomeButton ;
		}

		protected override void AddGestureEvent() {
			// Each input path runs through IfActivePerformAction, so it acts only after the camera
			// has arrived and made the screen interactable.
			gesture.OnSwipeRight += () => IfActivePerformAction(OnClick_Home);
		}

		protected override void AddArrowsEvent() {
			arrows.OnLeftArrowClicked += () => IfActivePerformAction(OnClick_Home);

			if(cameraMovement) {
				cameraMovement.OnLeavingLevelSelect += arrows.FadeOut;
				cameraMovement.OnLevelSelect += arrows.FadeIn;
			}
		}

		void AddButtonEvent() {
			homeButton.OnClick += () => IfActivePerformAction(OnClick_Home);
		}

		void FadeInHomeButton() {
			if(homeButton)
				homeButton.FadeIn();
		}

		void FadeOutHomeButton() {
			if(homeButton)
				homeButton.FadeOut();
		}

		public void OnClick_Home() {
			cameraMovement.MoveToMainScreen();
		}
	}
}
