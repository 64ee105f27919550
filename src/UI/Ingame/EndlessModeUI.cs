/*
 * Shows the endless-mode score during play. The current score is rewritten on every
 * passenger-count event from the level manager. The saved best score is read once at start, and
 * its panel is visible only while the game is paused.
 */
using Railways.GameplayModes;
using Railways.SaveSystem;
using TMPro;
using UnityEngine;

namespace Railways.UI.Ingame {
    public class EndlessModeUI : MonoBehaviour {
        [SerializeField] private TextMeshProUGUI currentScoreText;
        [SerializeField] private TextMeshProUGUI bestScoreText;
        [SerializeField] private GameObject bestScoreParent;

        private void Start () {
            var levelManager = EndlessModeLevelManager.Instance;
            levelManager.OnPassengerCountIncreased += UpdateCurrentScore;
            
            GamePauseManager.OnGamePaused += OnGamePaused;
            GamePauseManager.OnGameUnpaused += OnGameUnpaused;

            // The panel stays hidden until a pause event arrives. Its text is filled now, so
            // showing it later needs no further lookup.
            bestScoreParent.SetActive(false);
            bestScoreText.text = EndlessModeLevelSave.GetScoreForCurrentLevel().ToString();
        }

        private void UpdateCurrentScore (int score) {
            currentScoreText.text = score.ToString();
        }

        private void OnGamePaused () {
            bestScoreParent.SetActive(true);
        }

        private void OnGameUnpaused () {
            bestScoreParent.SetActive(false);
        }
    }
}
