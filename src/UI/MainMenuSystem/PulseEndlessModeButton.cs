/*
 * Keeps this object active until the player first switches to endless mode, then hides it
 * permanently by saving a local flag. The flag is loaded once per session into static fields, so
 * later instances skip the load.
 */
using Railways.SaveSystem;
using UnityEngine;

namespace Railways.UI.MainMenuSystem
{
    public class PulseEndlessModeButton : MonoBehaviour
    {
        private static string SaveCode = "pulse_endlessMode";
        private static bool Initialized;
        private static bool TurnedOff;

        private void TurnOff()
        {
            // A switch to any mode other than Endless leaves the object active and subscribed.
            if (GameModeManager.CurrentGameMode == GameMode.Endless)
            {
                TurnedOff = true;
                SaveManager.SaveLocal(SaveCode, TurnedOff);
                // Unsubscribes right away, so later mode changes do not repeat the save.
                GameModeManager.OnGameModeChanged -= TurnOff;
                this.gameObject.SetActive(false);
            }
        }

        private void Start()
        {
            if (!Initialized)
            {
                TurnedOff = SaveManager.LoadLocal(SaveCode, false);
                Initialized = true;
            }

            if (!TurnedOff)
            {
                GameModeManager.OnGameModeChanged += TurnOff;
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            GameModeManager.OnGameModeChanged -= TurnOff;
        }
    }
}
