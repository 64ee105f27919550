/*
 * Base for menu screens. Awake caches the screen's CanvasGroup and calls the subclass hooks only
 * for the camera, gesture and arrow references that are assigned. The group's interactable flag
 * then gates the screen's input actions.
 */
using System;
using UnityEngine;
namespace Railways.UI.MainMenuSystem {
	public class BaseUIScreen : MonoBehaviour {
		[SerializeField]
		protected CameraMovement cameraMovement;

		[SerializeField]
		protected GestureHandler gesture;

		[SerializeField]
		protected ArrowButtonsUI arrows;

		protected CanvasGroup canvasGroup;
		
		/// <summary>
		/// A CanvasGroup on the same object is required. IfActivePerformAction and the interactable
		/// helpers dereference it without a check.
		/// </summary>
		protected virtual void Awake() {
			canvasGroup = GetComponent<CanvasGroup>();

			if(cameraMovement)
				AddCameraEvent();

			if(gesture)
				AddGestureEvent();

			if(arrows)
				AddArrowsEvent();
		}

		protected virtual void AddCameraEvent() { }
		protected virtual void AddGestureEvent() { }
		protected virtual void AddArrowsEvent() { }

		/// <summary>
		/// Input handlers route through this method so that swipes and clicks are ignored while the
		/// screen is not interactable. Subclasses toggle interactable from camera events.
		/// </summary>
		protected void IfActivePerformAction(Action action) {
			if(canvasGroup.interactable)
				action.Invoke();
		}

		protected void MakeInteractable() => canvasGroup.interactable = true;
		protected void DisableInteractable() => canvasGroup.interactable = false;
	}
}
