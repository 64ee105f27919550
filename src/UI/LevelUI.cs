/*
 * In-level HUD singleton: at Start it shows the one-based level number and subscribes to
 * LevelManager.OnLevelOver, hiding itself when the level ends. Its buttons toggle the global pause
 * flag and reload the current level.
 */
using Helper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI
{
    public class LevelUI : Singleton<LevelUI>
    {
        [SerializeField]
        CanvasGroup UIParent = default;

        [SerializeField] private TextMeshProUGUI levelNumberText = default;

        void Start()
        {
            var lm = LevelManager.Instance;
            lm.OnLevelOver += OnLevelOver;

            SetLevelNumber();
        }

        void SetLevelNumber()
        {
            if (levelNumberText)
                levelNumberText.text = $"{SceneLoader.CurrentLevelIndex + 1}";
        }

        void HideUI()
        {
            // Alpha hides the group while the two flags stop its hidden buttons from taking
            // clicks.
            UIParent.alpha = 0;
            UIParent.blocksRaycasts = false;
            UIParent.interactable = false;
        }

        //Actions
        public void PressedPauseButton()
        {
            GamePauseManager.GamePaused = !GamePauseManager.GamePaused;
        }

        public void OnClickRestart()
        {
            LevelTransition.LoadCurrentLevel();
        }

        void OnLevelOver(LevelResult r)
        {
            HideUI();
        }
    }
}
