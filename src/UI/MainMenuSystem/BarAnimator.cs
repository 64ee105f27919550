/*
 * Plays ScaleDown when the camera leaves the main menu and ScaleUp when it leaves settings or
 * level select. It does this by subscribing to CameraMovement's leaving events in Start.
 */
using UnityEngine;
using static UnityEngine.Animator;
namespace Railways.UI.MainMenuSystem {
	public class BarAnimator : MonoBehaviour {
		[SerializeField]
		CameraMovement movement;

		Animator animator;

		/// <summary>
		/// State-name hashes are computed once and reused by every Play call.
		/// </summary>
		static readonly int Anim_SU = StringToHash("ScaleUp");

		static int Anim_SD = StringToHash("ScaleDown");

		void Start() {
			animator = GetComponent<Animator>();

			movement.OnLeavingMainMenu += ScaleDown;
			movement.OnLeavingSettingsScreen += ScaleUp;
			movement.OnLeavingLevelSelect += ScaleUp;
		}

		void ScaleUp() => animator.Play(Anim_SU);

		void ScaleDown() => animator.Play(Anim_SD);
	}
}
