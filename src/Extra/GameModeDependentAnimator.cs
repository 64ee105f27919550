/*
 * Sets the animator's controller to match the current game mode, on Start and on every mode change
 * through GameModeDependentBase. Timed mode gets onTimedMode and any other mode gets
 * onEndlessMode. With no animator assigned, nothing happens.
 */
using UnityEngine;

namespace Railways.Extra
{
    public class GameModeDependentAnimator : GameModeDependentBase
    {
        [SerializeField] private Animator animator;
        [SerializeField] private RuntimeAnimatorController onTimedMode;
        [SerializeField] private RuntimeAnimatorController onEndlessMode;

        protected override void ModeChanged()
        {
            if (animator)
            {
                animator.runtimeAnimatorController = GameModeManager.CurrentGameMode == GameMode.Timed ?
                                                 onTimedMode :
                                                 onEndlessMode;
            }
        }
    }
}
