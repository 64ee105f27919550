/*
 * Plays the sound once, delay seconds after Start, through a coroutine that Unity stops if this
 * object is deactivated first.
 */
using System.Collections;
using UnityEngine;

namespace Railways.Sound
{
    public class PlayOnStart : PlaySoundBase
    {
        [SerializeField] private float delay;

        private void Start()
        {
            WaitAndPlaySound();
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
