/*
 * Holds serialized references to the camera mover and the main menu CanvasGroup, plus a static
 * flag shared by every instance. It defines no behaviour of its own.
 */
using UnityEngine;
namespace Railways.UI.MainMenuSystem {
	public class CinematicTrainEntry : MonoBehaviour {
		[SerializeField]
		CameraMovement cameraMovement;

		[SerializeField]
		CanvasGroup MainMenuGroup;

		static bool PerformEntry = true;
	}
}
