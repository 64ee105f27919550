/*
 * Toggles the global pause flag and briefly makes the pause button non-interactive, so it can't be
 * pressed again while the pause or unpause animation plays.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.Ingame {
    public class PauseButton : MonoBehaviour {
        [SerializeField] private Button button;

        [SerializeField] private float PauseAnimDuration = 0.5f;
        [SerializeField] private float UnpauseAnimDuration = 0.5f;

        private WaitForSecondsRealtime waitPausing;
        private WaitForSecondsRealtime waitUnpausing;

        private void Start () {
            if (button) {
                button.onClick.AddListener(TemporarlyTurnOffButton);
            }

            // Realtime waits keep counting when game time is stopped by the pause. They are built
            // once here, so duration changes made after Start have no effect.
            waitPausing = new WaitForSecondsRealtime(PauseAnimDuration);
            waitUnpausing = new WaitForSecondsRealtime(UnpauseAnimDuration);
        }

        public void PressedPauseButton () {
            GamePauseManager.GamePaused = !GamePauseManager.GamePaused;
        }

        private void TemporarlyTurnOffButton () {
            // Uses the pause wait if GamePaused is already set when this listener runs, otherwise
            // the unpause wait.
            StartCoroutine(QuicklyToggleButtonOnOff(GamePauseManager.GamePaused ? waitPausing : waitUnpausing));
        }
        
        private System.Collections.IEnumerator QuicklyToggleButtonOnOff (WaitForSecondsRealtime wait) {
            button.interactable = false;
            yield return wait;
            button.interactable = true;
        }
    }
}
