/*
 * Static front end to a lazily fetched Helper.Sound.SoundManager engine. It keeps the global music
 * and sound volumes (clamped to 0..1, raising change events only on a real change), plays one-shot
 * and looping sounds by id, and plays, stops or cross-fades background music. Every music call
 * bumps musicVersion, and fade coroutines compare their own version against it on each frame, so a
 * newer call silently ends an older fade. Fades run as coroutines on the engine and step by
 * unscaled time, so Time.timeScale does not slow them.
 */
using System;
using System.Collections;
using UnityEngine;
using GameSoundType = Helper.Sound.GameSoundType;

namespace Railways
{
    public static class SoundManager
    {
        /// <summary>
        /// These values are the source of truth: the engine receives them when it is fetched and
        /// again on each change.
        /// </summary>
        static float musicVolume = 1, soundVolume = 1;
        static int musicVersion;

        public static Action OnMusicVolumeChanged { get; set; }
        public static Action OnSoundVolumeChanged { get; set; }

        static Helper.Sound.SoundManager engine;

        // The global volumes are applied again whenever the sound engine is (re)created.
        static Helper.Sound.SoundManager Engine
        {
            get
            {
                if (!engine)
                {
                    engine = Helper.AutoInstanstiate<Helper.Sound.SoundManager>.Instance;
                    engine.SetVolume(GameSoundType.Music, musicVolume);
                    engine.SetVolume(GameSoundType.Sound, soundVolume);
                }
                return engine;
            }
        }

        public static float GlobalMusicVolume
        {
            get => musicVolume;
            set
            {
                value = Mathf.Clamp01(value);
                // The comparison runs after clamping, so setting 1.5 when the volume is already 1
                // does nothing and raises no event.
                if (value == musicVolume)
                    return;
                musicVolume = value;
                Engine.SetVolume(GameSoundType.Music, value);
                OnMusicVolumeChanged?.Invoke();
            }
        }

        public static float GlobalSoundVolume
        {
            get => soundVolume;
            set
            {
                value = Mathf.Clamp01(value);
                if (value == soundVolume)
                    return;
                soundVolume = value;
                Engine.SetVolume(GameSoundType.Sound, value);
                OnSoundVolumeChanged?.Invoke();
            }
        }

        public static int PlaySound(AudioClip clip, float volume)
        {
            // A missing clip returns -1 instead of an engine id.
            return clip ? Engine.Play(clip, volume, false, GameSoundType.Sound) : -1;
        }

        // The sound's source lives on the sound engine's persistent object, not on the owner.
        public static int PlayLoopingSound(GameObject owner, AudioClip clip, float volume)
        {
            return clip ? Engine.Play(clip, volume, true, GameSoundType.Sound) : -1;
        }

        public static void StopSound(int id)
        {
            Engine.Stop(id);
        }

        public static void PlayBackgroundMusic(AudioClip clip, float volume)
        {
            // Bumping the version ends any running fade, so it cannot overwrite this music's
            // volume.
            musicVersion++;
            Engine.PlayMusic(clip, volume);
        }

        // Fades the current music out over the first half, then the new one in (whole duration when nothing plays).
        public static void FadeInBackgroundMusic(float duration, AudioClip clip, float volume)
        {
            Engine.StartCoroutine(CrossFade(duration, clip, volume, ++musicVersion));
        }

        public static AudioClip GetCurrentBackgroundMusic()
        {
            var source = Engine.MusicSource;
            // Returns null when the source is stopped, even if a clip is still assigned.
            return source.isPlaying ? source.clip : null;
        }

        public static void StopMusic()
        {
            musicVersion++;
            Engine.MusicSource.Stop();
        }

        public static void ToggleMusicVolume()
        {
            // Any non-zero volume becomes 0 and 0 becomes 1, so a volume of 0.4 is not restored by
            // toggling twice.
            GlobalMusicVolume = GlobalMusicVolume > 0 ? 0 : 1;
        }

        public static void ToggleSoundVolume()
        {
            GlobalSoundVolume = GlobalSoundVolume > 0 ? 0 : 1;
        }

        static IEnumerator CrossFade(float duration, AudioClip clip, float volume, int version)
        {
            float fadeOut = Engine.MusicSource.isPlaying ? duration / 2 : 0;
            yield return Ramp(Engine.MusicVolume, 0, fadeOut, version);
            // Ramp also ends early when superseded, so this check keeps an old fade from starting
            // its clip over newer music.
            if (version != musicVersion)
                yield break;
            // Starts at volume 0 so the new clip is silent until the fade-in ramp raises it.
            Engine.PlayMusic(clip, 0);
            yield return Ramp(0, volume, duration - fadeOut, version);
        }

        // Stops as soon as another music call supersedes this fade.
        static IEnumerator Ramp(float from, float to, float duration, int version)
        {
            // t starts at 0, so the first step applies the from volume at once; the loop condition
            // ends the ramp as soon as musicVersion changes.
            for (float t = 0; version == musicVersion; t += Time.unscaledDeltaTime)
            {
                // A duration of 0 jumps straight to the target; for example, from 1 to 0 over 1 s
                // at t = 0.25 gives 0.75.
                Engine.MusicVolume = Mathf.Lerp(from, to, duration > 0 ? t / duration : 1);
                // The test comes after setting the volume, and Lerp clamps t/duration to 1, so the
                // last step lands exactly on the target.
                if (t >= duration)
                    yield break;
                yield return null;
            }
        }
    }
}
