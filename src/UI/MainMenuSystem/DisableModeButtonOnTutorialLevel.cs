/*
 * Hides the timed and endless mode buttons when the scroll list selects its first entry, treated
 * here as the tutorial level. Selecting it forces Timed mode if Endless was active, and it
 * restores Endless on leaving only when this script made that switch.
 */
using UnityEngine;
namespace Railways.UI.MainMenuSystem {
	public class DisableModeButtonOnTutorialLevel : MonoBehaviour { 
		[SerializeField]
		ScrollList list;

		[SerializeField]
		GameModeUIButton timedButton, endlessButton;

		bool temporarySwitchedToTimedMode = false;

		void Awake() {
			list.OnSelectedIndexChanged += OnSelectedIndexChanged;
		}

		void OnSelectedIndexChanged(int index) {
			// The list index is shifted so the first entry becomes −1. For example, index 0 gives
			// −1: the buttons are hidden and Endless switches to Timed with the flag set. Index 3
			// gives 2: the buttons are shown and Endless is restored if the flag is set.
			index--;
			HandleTutorialLevelMode(index);
		}

		void HandleTutorialLevelMode(int index) {
			endlessButton.gameObject.SetActive(index >= 0);
			timedButton.gameObject.SetActive(index >= 0);

			if(GameModeManager.CurrentGameMode == GameMode.Endless && index < 0) {
				GameModeManager.ChangeGameMode(GameMode.Timed);
				temporarySwitchedToTimedMode = true;
			} else if(GameModeManager.CurrentGameMode == GameMode.Timed && temporarySwitchedToTimedMode && index >= 0) {
				GameModeManager.ChangeGameMode(GameMode.Endless);
				temporarySwitchedToTimedMode = false;
			}
		}
	}
}
