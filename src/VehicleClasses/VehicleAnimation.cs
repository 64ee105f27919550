/*
 * Wraps one Animator to play the idle or stop state by hashed name, or to disable the Animator
 * entirely. The Animator is fetched on first use, so calls made before Start still find it.
 */
using UnityEngine;

namespace Railways.VehicleClasses {
    public class VehicleAnimation : MonoBehaviour {
        private Animator animator;
        /// <summary>
        /// The hashes are computed once per class and shared by every instance.
        /// </summary>
        private static int Idle = Animator.StringToHash("Idle");
        private static int Stop = Animator.StringToHash("Stop");

        Animator GetAnimator () {
            if (animator == null) {
                animator = GetComponent<Animator>();
            }

            return animator;
        }

        public void PlayIdle () {
            GetAnimator().Play(Idle);
        }

        public void PlayStop () {
            GetAnimator().Play(Stop);
        }
        
        public void StopPlayback () {
            GetAnimator().enabled = false;    
        }
    }
}
