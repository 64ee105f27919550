/*
 * On Start and on each game mode change, Timed mode activates the OnTimedMode objects and
 * deactivates the OnEndlessMode ones. Every other mode does the reverse.
 */
using UnityEngine;

namespace Railways.Extra
{
    public class ToggleOnGameModeChange : GameModeDependentBase
    {
        [SerializeField] GameObject[] OnTimedMode;
        [SerializeField] GameObject[] OnEndlessMode;

        protected override void ModeChanged()
        {
            bool activeOnTimed = GameModeManager.CurrentGameMode == GameMode.Timed;
            for (int i = 0; i < OnTimedMode.Length; i++)
            {
                OnTimedMode[i].gameObject.SetActive(activeOnTimed);
            }
            for (int i = 0; i < OnEndlessMode.Length; i++)
            {
                OnEndlessMode[i].gameObject.SetActive(!activeOnTimed);
            }
        }
    }
}
