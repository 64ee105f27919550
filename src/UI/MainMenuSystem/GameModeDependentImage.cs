/*
 * Swaps the image's sprite between two assigned sprites by the current game mode, each time the
 * base class reports a mode change.
 */
using Railways.Extra;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem
{
    public class GameModeDependentImage : GameModeDependentBase
    {
        [SerializeField] private Image image;

        [SerializeField] private Sprite onTimed;
        [SerializeField] private Sprite OnEndless;

        protected override void ModeChanged()
        {
            if (image)
            {
                // Any mode other than Timed gets the OnEndless sprite, not only Endless.
                image.sprite = GameModeManager.CurrentGameMode == GameMode.Timed
                    ? onTimed
                    : OnEndless;
            }
        }
    }
}
