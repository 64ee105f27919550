/*
 * Calls ModeChanged once on Start for the mode already set, then on each GameModeManager change
 * until the object is destroyed. Overrides of Start or OnDestroy must call base to keep this.
 */
using UnityEngine;

namespace Railways.Extra
{
    public class GameModeDependentBase : MonoBehaviour
    {
        protected virtual void Start()
        {
            ModeChanged();
            GameModeManager.OnGameModeChanged += ModeChanged;
        }

        protected virtual void OnDestroy()
        {
            GameModeManager.OnGameModeChanged -= ModeChanged;
        }

        protected virtual void ModeChanged() { }
    }
}
