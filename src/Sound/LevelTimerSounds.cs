/*
 * In timed levels, plays one clip at half time and another at five seconds left, and stops the
 * five-second clip when the level ends. Without a TimedModeLevelTimer instance it subscribes to
 * nothing.
 */
using UnityEngine;

namespace Railways.Sound
{
    public class LevelTimerSounds : MonoBehaviour
    {
        [SerializeField] private AudioClip HalfTimeSFX, FiveSecondLeftSFX;
        private TimedModeLevelTimer timer;
        /// <summary>
        /// -1 means no five-second clip has been played, so StopLast5Sound has nothing to stop.
        /// </summary>
        private int last5SoundID = -1;

        private void Start()
        {
            timer = TimedModeLevelTimer.Instance;
            if (timer)
            {
                timer.OnHalfTimeRemaining += OnHalfTime;
                timer.On5SecondRemaining += On5SecondLeft;
                LevelManager.Instance.OnLevelOver += (r) => StopLast5Sound();
            }
        }

        private void OnHalfTime()
        {
            if (HalfTimeSFX)
            {
                SoundManager.PlaySound(HalfTimeSFX, 1f);
            }
        }

        private void On5SecondLeft()
        {
            if (FiveSecondLeftSFX)
            {
                last5SoundID = SoundManager.PlaySound(FiveSecondLeftSFX, 1f);
            }
        }

        private void StopLast5Sound()
        {
            if (last5SoundID != -1)
            {
                SoundManager.StopSound(last5SoundID);
            }
        }
    }
}
