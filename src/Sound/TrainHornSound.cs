/*
 * Plays the inherited clip once, delay seconds after Start. If playAfterLevelTransition is set and
 * a level transition is running, the countdown waits until that transition ends.
 */
using System.Collections;
using UnityEngine;

namespace Railways.Sound
{
    /// <summary>
    /// A simple class that simply plays a train horn sound.
    /// </summary>
    public class TrainHornSound : PlaySoundBase
    {
        [SerializeField]
        private float delay = 0.0f;

        [SerializeField]
        private bool playAfterLevelTransition = false;

        void Start()
        {
            if (playAfterLevelTransition && LevelTransition.Instance && LevelTransition.Instance.LevelTransitionActive)
            {
                LevelTransition.Instance.OnTransitionEnded += WaitAndPlaySound;
                // The second handler removes the first when the transition ends, so the horn plays
                // for only that ending. The lambda itself stays subscribed.
                LevelTransition.Instance.OnTransitionEnded += () => LevelTransition.Instance.OnTransitionEnded -= WaitAndPlaySound;
            }
            else WaitAndPlaySound();
        }

        private void WaitAndPlaySound()
        {
            StartCoroutine(WaitEnumerator());
        }

        private IEnumerator WaitEnumerator()
        {
            yield return new WaitForSeconds(delay);
            Play();
        }
    }
}
