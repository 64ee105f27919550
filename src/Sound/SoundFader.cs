/*
 * Fades the global music or sound volume toward a target over a set duration, through static calls
 * on a singleton. The first fade on a channel stores its start, target and duration. It then
 * attaches a WaitWhileClass built around that channel's While_ method, which steps the volume and
 * returns false once the target is reached. The fader field is never cleared here, so later calls
 * on that channel only call ResetTime and leave the stored values unchanged.
 */
using Helper;
using Helper.Extensions;
using System;
using UnityEngine;

namespace Railways.Sound
{
    public class SoundFader : Singleton<SoundFader>
    {
        private WaitWhileClass musicFader;
        private WaitWhileClass soundFader;

        private Parameters musicParam;
        private Parameters soundParam;

        public static void FadeMusicVolume(float to, float duration = 1)
        {
            if (NoInstanceFound())
            {
                return;
            }
            Instance.FadeMusic(to, duration);
        }

        public static void FadeSoundVolume(float to, float duration = 1)
        {
            if (NoInstanceFound())
            {
                return;
            }
            Instance.FadeSound(to, duration);
        }

        /// <summary>
        /// Passes the instance to ShowError for reporting, and tells callers to skip the fade when
        /// there is none.
        /// </summary>
        private static bool NoInstanceFound()
        {
            ShowError.ShowInstanceNotFoundError<SoundFader, Type>(Instance, typeof(SoundFader));
            return Instance == null;
        }

        private void FadeMusic(float to, float duration = 1)
        {
            if (musicFader == null)
            {
                musicParam = new Parameters();
                musicParam.Set(SoundManager.GlobalMusicVolume, to, duration);
                musicFader = gameObject.AddWaitWhileClass(While_Music);
            }
            else
            {
                musicFader.ResetTime();
            }
        }

        private bool While_Music()
        {
            // time holds progress from 0 to 1 and is built from Time.deltaTime, so a timeScale of
            // zero stalls the fade. A 3-second fade at 60 frames per second adds about 0.0056 per
            // frame.
            musicParam.time += Time.deltaTime / musicParam.Duration;
            SoundManager.GlobalMusicVolume = Mathf.Lerp(musicParam.VolumeFrom, musicParam.VolumeTo, musicParam.time);
            // Lerp clamps time to 1, so the volume lands exactly on VolumeTo and this returns
            // false.
            return SoundManager.GlobalMusicVolume != musicParam.VolumeTo;
        }

        private void FadeSound(float to, float duration = 1)
        {
            if (soundFader == null)
            {
                soundParam = new Parameters();
                soundParam.Set(SoundManager.GlobalSoundVolume, to, duration);
                soundFader = gameObject.AddWaitWhileClass(While_Sound);
            }
            else
            {
                soundFader.ResetTime();
            }
        }

        private bool While_Sound()
        {
            soundParam.time += Time.deltaTime / soundParam.Duration;
            SoundManager.GlobalSoundVolume = Mathf.Lerp(soundParam.VolumeFrom, soundParam.VolumeTo, soundParam.time);
            return SoundManager.GlobalSoundVolume != soundParam.VolumeTo;
        }

        /// <summary>
        /// Helper class new faders
        /// </summary>
        private class Parameters
        {
            public float VolumeFrom;
            public float VolumeTo;
            public float Duration;
            public float time;

            public void Set(float from, float to, float duration)
            {
                VolumeFrom = from;
                VolumeTo = to;
                Duration = duration;
                time = 0;
            }
        }
    }
}
