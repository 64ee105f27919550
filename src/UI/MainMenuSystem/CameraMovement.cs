/*
 * Moves the menu camera between three screen anchors with a DOTween tween. Before each move it
 * raises a "leaving" event for the current screen, and when the tween completes it raises an
 * "entering" event. Other screens subscribe to these events to toggle their interactivity and fade
 * their controls. Setting Active to false ignores move requests.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Helper;


namespace Railways.UI.MainMenuSystem {
	public class CameraMovement : Singleton<CameraMovement> {
		enum Target {
			MainMenu,
			LevelSelectScreen,
			SettingsScreen
		}

		public Action OnMainMenu { get; set; }
		public Action OnLeavingMainMenu { get; set; }

		public Action OnSettingsScreen { get; set; }
		public Action OnLeavingSettingsScreen { get; set; }

		public Action OnLevelSelect { get; set; }
		public Action OnLeavingLevelSelect { get; set; }

		[SerializeField]
		float moveDuration = 1.5f;

		[Header("Movement Settings")]
		[SerializeField]
		Transform MainMenuScreen;

		[SerializeField]
		Transform SettingsScreen, LevelSelectScreen;

		[SerializeField]
		AnimationCurve ease;

		[SerializeField]
		[Header("Debug")]
		bool DebugMovements = false;

		public bool Active { get; set; } = true;

		/// <summary>
		/// Starts as MainMenu, the enum's default, so the first move reports leaving the main menu.
		/// </summary>
		Target CurrentTarget { get; set; }

		public void MoveToMainScreen() => MoveTo(Target.MainMenu);

		public void MoveToSettingsScreen() => MoveTo(Target.SettingsScreen);

		public void MoveToLevelSelectScreen() => MoveTo(Target.LevelSelectScreen);

		public void QuickMoveToLevelSelectScreen() => MoveTo(Target.LevelSelectScreen, 0);

		void MoveTo(Target target) => MoveTo(target, moveDuration);

		void MoveTo(Target target, float moveDuration) {
			// While inactive, requests are dropped, not queued.
			if(!Active) 
				return;

			DebugLog(target);

			var selected = SelectTransform(target);

			// If the chosen anchor is unassigned, nothing moves and no events fire.
			if(selected) {
				// The leaving event must fire before CurrentTarget is overwritten, because
				// CallLeavingEvent switches on the old value.
				CallLeavingEvent();

				CurrentTarget = target;

				// The anchor's x and y are used with the camera's own z. Completion reads
				// CurrentTarget when the tween ends, so if a newer move started meanwhile, the
				// entering event is the newer target's.
				transform.DOMove(PositionWithMyZ(selected.position), moveDuration)
					.SetEase(ease)
					.onComplete += CallEnteringEvent;
			}
		}

		void DebugLog(Target target) {
			if(DebugMovements)
				Debug.Log($"Moving from {CurrentTarget} to {target}");
		}

		Vector3 PositionWithMyZ(Vector3 position) => new Vector3(position.x, position.y, transform.position.z);

		Transform SelectTransform(Target target) {
			// MainMenu, and any value without a case, falls back to the main menu anchor.
			var selected = MainMenuScreen;
			switch(target) {
				case Target.LevelSelectScreen:
					selected = LevelSelectScreen;
					break;
				case Target.SettingsScreen:
					selected = SettingsScreen;
					break;
			}
			return selected;
		}

		void CallLeavingEvent() {
			switch(CurrentTarget) {
				case Target.MainMenu:
					OnLeavingMainMenu?.Invoke();
					break;
				case Target.LevelSelectScreen:
					OnLeavingLevelSelect?.Invoke();
					break;
				case Target.SettingsScreen:
					OnLeavingSettingsScreen?.Invoke();
					break;
			}
		}

		void CallEnteringEvent() {
			switch(CurrentTarget) {
				case Target.MainMenu:
					OnMainMenu?.Invoke();
					break;
				case Target.LevelSelectScreen:
					OnLevelSelect?.Invoke();
					break;
				case Target.SettingsScreen:
					OnSettingsScreen?.Invoke();
					break;
			}
		}
	}
}
