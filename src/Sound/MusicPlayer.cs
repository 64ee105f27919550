/*
 * Starts or stops background music when a scene loads. The static Playing flag carries over
 * between instances. If the same clip is already playing, the player leaves it running. If another
 * clip is playing, it fades in its own. A player without Autoplay stops any music left playing.
 */
using UnityEngine;

namespace Railways.Sound
{
    public class MusicPlayer : MonoBehaviour
    {
        [SerializeField] private float fadeDuration = 3f;
        public static bool Playing { get; set; }
        [SerializeField] private AudioClip Music;
        [SerializeField, Range(0, 1)] private float Volume;

        public bool Autoplay = true;

        private void Start()
        {
            if (Autoplay)
            {
                Play();
            }
            else
            {
                if (Playing)
                {
                    Stop();
                }
            }
        }

        public void Play()
        {
            if (Playing && Music)
            {
                try
                {
                    if (SoundManager.GetCurrentBackgroundMusic() != Music)
                    {
                        SoundManager.FadeInBackgroundMusic(fadeDuration, Music, Volume);
                    }
                }
                catch
                {
                    // If the fade throws, the clip is started at once instead.
                    PlayImmediately();
                }
            }
            else
            {
                // Reached when no music is playing yet, or when no clip is set, in which case
                // PlayImmediately does nothing.
                PlayImmediately();
            }
        }

        private void PlayImmediately()
        {
            if (Music)
            {
                SoundManager.PlayBackgroundMusic(Music, Volume);
                Playing = true;
            }
        }



        public void Stop()
        {
            if (!Playing)
            {
                return;
            }
            SoundManager.StopMusic();
            Playing = false;
        }
    }
}
