/*
 * Holds the current mode, loaded lazily from the local save under "gameMode" with Timed as the
 * default. ChangeGameMode saves the mode only when asked and notifies listeners only on a real
 * change.
 */
using System;
using Railways.SaveSystem;

namespace Railways
{
    public static class GameModeManager
    {
        const string SaveCode = "gameMode";

        static GameMode? currentGameMode;

        public static Action OnGameModeChanged { get; set; }

        public static GameMode CurrentGameMode
        {
            get
            {
                if (currentGameMode == null)
                    currentGameMode = (GameMode)SaveManager.LoadLocal(SaveCode, (int)GameMode.Timed);
                return currentGameMode.Value;
            }
        }

        public static void ChangeGameMode(GameMode mode, bool saveSelection = false)
        {
            // Reading CurrentGameMode first forces the lazy load, so the comparison is made
            // against the saved mode rather than null.
            bool changed = CurrentGameMode != mode;
            currentGameMode = mode;
            if (saveSelection)
                SaveManager.SaveLocal(SaveCode, (int)mode);
            if (changed)
                OnGameModeChanged?.Invoke();
        }
    }
}
