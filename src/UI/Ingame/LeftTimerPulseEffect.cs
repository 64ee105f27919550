/*
 * Pulses a timer widget through an Animator trigger. It pulses once when the timed-mode timer
 * reports half time left, and once per second for five seconds after the five-seconds-remaining
 * event.
 */
using System.Collections;
using UnityEngine;

namespace Railways.UI.Ingame {
    public class LeftTimerPulseEffect : MonoBehaviour {
        private const string PULSE_TRIGGER = "Pulse";

        [SerializeField] private Animator animator;
        private TimedModeLevelTimer timer;

        private void Start () {
            timer = TimedModeLevelTimer.Instance;

            // The timer instance may be absent outside timed mode; then no events are hooked and
            // the pulse never plays.
            if (timer) {
                timer.OnHalfTimeRemaining += OnHalfTime;
                timer.On5SecondRemaining += OnLast5SecondLeft;
            }
        }

        private void PlayAnimation () {
            if (animator) {
                animator.SetTrigger(PULSE_TRIGGER);
            }
        }

        private void OnHalfTime () {
            PlayAnimation();
        }

        private void OnLast5SecondLeft () {
            StartCoroutine(PlayLast5SecondAnimation());
        }

        private IEnumerator PlayLast5SecondAnimation () {
            // One wait object is reused by all five iterations, so the pulses fire at about 0, 1,
            // 2, 3 and 4 seconds after the event.
            var waitFor1Second = new WaitForSeconds(1);
            for (var i = 0; i < 5; i++) {
                PlayAnimation();
                yield return waitFor1Second;
            }
        }
    }
}
