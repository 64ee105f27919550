/*
 * Detects horizontal swipes from mouse or primary touch input and raises left or right callbacks.
 * A press starts a gesture. On each held frame, the movement since the previous frame is checked
 * against time, distance and angle limits. The first frame that passes fires once and ends the
 * gesture. The static Active flag disables detection for every instance.
 */
using System;
using Helper;
using UnityEngine;
namespace Railways.UI.MainMenuSystem {
	public class GestureHandler : MonoBehaviour {
		[SerializeField] float MinSwipeDistance = 1f;
		[SerializeField]
		[Range(0f, 45f)]
		float MaxHorizontalAngle = 15f;
		[SerializeField]
		[Range(0f, 3f)]
		float SwipeTimeout = 1f;

		[SerializeField]
		bool DebugSwipes = true;

		public Action OnSwipeLeft { get; set; }
		public Action OnSwipeRight { get; set; }

		public static bool Active { get; set; } = true;

		Vector3 tapPosition;
		float tapDuration;
		bool handleTap;

		void Start() {
			if(DebugSwipes) {
				OnSwipeLeft += () => {
					Debug.Log("Swiped Left");
				};
				OnSwipeRight += () => {
					Debug.Log("Swiped Right");
				};
			}
		}

		void Update() {
			if(!Active)
				return;

			if(Input.GetMouseButtonDown(0)) {
				tapPosition = Input.mousePosition;
				tapDuration = 0f;

				handleTap = true;
			} else if(Input.GetMouseButton(0) && handleTap) {
				tapDuration += Time.deltaTime;

				var tapDifference = Input.mousePosition - tapPosition;

				var angle = RotationHelper.CalculateAngle(tapDifference);

				var angleToCheck = FixHorizontalAngle(angle);

				// tapDuration counts from the press, but tapDifference is only this frame's
				// movement. MinSwipeDistance is therefore a per-frame horizontal distance in
				// pixels, not a total.
				bool isValidTap = tapDuration <= SwipeTimeout &&
						 Mathf.Abs(tapDifference.x) > MinSwipeDistance &&
						angleToCheck <= MaxHorizontalAngle;

				if(isValidTap) {
					if(tapDifference.x < 0)
						OnSwipeLeft?.Invoke();
					else OnSwipeRight?.Invoke();

					// Clearing handleTap means one held press fires at most one swipe.
					handleTap = false;
				}

				// The reference point advances every held frame, which is why each frame's
				// difference is measured on its own.
				tapPosition = Input.mousePosition;
			}
		}

		/// <summary>
		/// Folds the angle toward a horizontal deviation. For example, −170 gives min(10, 170) = 10
		/// and 5 gives 5.
		/// </summary>
		float FixHorizontalAngle(float angle) => Mathf.Min(Mathf.Abs(-180 - angle), Mathf.Abs(angle));
	}
}
