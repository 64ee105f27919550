/*
 * Wraps an Animator: PlayOnce clears AnimationCompleted and fires the Play trigger, and the flag
 * turns true only when AnimationFinished is called at the end of the animation.
 */
using UnityEngine;

namespace Railways.UI
{
    public class LoadingBar : MonoBehaviour
    {
        [SerializeField] Animator animator = default;

        public bool AnimationCompleted { get; private set; }

        /// <summary>
        /// Hashed once so SetTrigger avoids a string lookup on each call.
        /// </summary>
        static readonly int Anim_Play = Animator.StringToHash("Play");

        public void PlayOnce()
        {
            AnimationCompleted = false;
            animator.SetTrigger(Anim_Play);
        }

        public void AnimationFinished()
        {
            AnimationCompleted = true;
        }
    }
}
