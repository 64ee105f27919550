/*
 * Fades game sound out over fadeOutDuration when the level ends, then sets the global sound volume
 * back to 1 unless sound was muted. The volume-change subscription and SoundMuted are static, so
 * only the first LevelSound ever started subscribes, and every instance shares the mute state.
 */
using Helper;
using Railways.Sound;
using UnityEngine;

namespace Railways.Sound
{
    public class LevelSound : MonoBehaviour
    {
        private static bool Initialized { get; set; }
        private static bool SoundMuted { get; set; }

        [SerializeField] private float fadeOutDuration = 3f;


        private void Start()
        {
            if (!Initialized)
            {
                SoundManager.OnSoundVolumeChanged += SoundVolumeChanged;
                SoundMuted = SoundManager.GlobalSoundVolume == 0;
                Initialized = true;
            }

            if (LevelManager.Instance)
            {
                LevelManager.Instance.OnLevelOver += (r) => FadeOutSounds();
            }
        }

        private static void SoundVolumeChanged()
        {
            SoundMuted = SoundManager.GlobalSoundVolume == 0;
        }

        private void FadeOutSounds()
        {
            // The mute state is read before fading and written back when the wait ends, so
            // MakeSoundNormal decides on the state from before the fade.
            bool muted = SoundMuted;
            SoundFader.FadeSoundVolume(0f, fadeOutDuration);
            CoroutinedFunctions.WaitFor(fadeOutDuration, () => { SoundMuted = muted; MakeSoundNormal(); });
        }

        private void MakeSoundNormal()
        {
            //If somebody turns sound off when the level is complete, sound is not going to turn on
            if (!SoundMuted)
            {
                SoundManager.GlobalSoundVolume = 1f;
            }
        }
    }
}
