/*
 * Setting GamePaused writes timeScale as 0 or 1 and raises OnGamePaused or OnGameUnpaused only
 * when the flag actually changes.
 */
using System;
using UnityEngine;

namespace Railways
{
    public static class GamePauseManager
    {
        static bool gamePaused;

        public static Action OnGamePaused { get; set; }
        public static Action OnGameUnpaused { get; set; }

        public static bool GamePaused
        {
            get => gamePaused;
            set
            {
                // The time scale is written before the equality check, so setting the same value
                // again still reasserts it.
                Time.timeScale = value ? 0 : 1;
                if (gamePaused == value)
                    return;

                gamePaused = value;
                if (value)
                {
                    // The pruned delegate is stored back so that listeners of unloaded scenes stay
                    // removed.
                    OnGamePaused = Alive(OnGamePaused);
                    OnGamePaused?.Invoke();
                }
                else
                {
                    OnGameUnpaused = Alive(OnGameUnpaused);
                    OnGameUnpaused?.Invoke();
                }
            }
        }

        // Listeners are scene objects that never unsubscribe: drop those of unloaded scenes.
        static Action Alive(Action action)
        {
            if (action != null)
                foreach (Action listener in action.GetInvocationList())
                    if (listener.Target is UnityEngine.Object owner && !owner)
                        action -= listener;
            return action;
        }
    }
}
