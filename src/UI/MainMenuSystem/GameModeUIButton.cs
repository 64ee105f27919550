/*
 * A game-mode button in the main menu. It shows a selected or unselected icon whenever the current
 * mode changes, and asks the mode manager to switch to its own mode when clicked. Lock disables it
 * and shows a locked icon.
 */
using Railways.Extra;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem {
    public class GameModeUIButton : GameModeDependentBase {
        [SerializeField] private GameMode gameMode;
        [SerializeField] private Button button;
        [SerializeField] private Image icon;
        [SerializeField] private Sprite selectedSprite;
        [SerializeField] private Sprite notSelectedSprite;
        [SerializeField] private Sprite lockedSprite;

        public Button GetButton () {
            return button;
        }

        protected override void ModeChanged () {
            icon.sprite = GameModeManager.CurrentGameMode == gameMode ? selectedSprite : notSelectedSprite;
        }

        public void ChangeGameMode () {
            // Clicking the already active mode issues no change request.
            if (GameModeManager.CurrentGameMode == gameMode) {
                return;
            }

            GameModeManager.ChangeGameMode(gameMode, true);
        }

        public void Lock () {
            button.interactable = false;
            icon.sprite = lockedSprite;
        }

        public void Unlock () {
            button.interactable = true;
            // Restores the selected or unselected icon that Lock replaced.
            ModeChanged();
        }
    }
}
