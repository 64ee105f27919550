// Stand-in for the Unity engine (not rebuilt): AudioSource and AudioClip (play state only; there is no sound device).
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public bool loop, mute, playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        float started = float.NegativeInfinity, pausedAt = float.NaN;

        public AudioClip LastOneShot { get; private set; }
        public int OneShotCount { get; private set; }

        static float Now => Time.unscaledTime;

        // Playback ends by itself after the clip's length (scaled by pitch) unless it loops.
        public bool isPlaying =>
            float.IsNaN(pausedAt) && started > float.NegativeInfinity
            && (loop || clip == null || pitch <= 0f || (Now - started) * pitch < clip.length);

        public float time
        {
            get => started == float.NegativeInfinity ? 0f : ((float.IsNaN(pausedAt) ? Now : pausedAt) - started) * pitch;
            set => started = (float.IsNaN(pausedAt) ? Now : pausedAt) - value / (pitch == 0f ? 1f : pitch);
        }

        public void Play() { started = Now; pausedAt = float.NaN; }
        public void Stop() { started = float.NegativeInfinity; pausedAt = float.NaN; }
        public void Pause() { if (isPlaying) pausedAt = Now; }
        public void UnPause() { if (!float.IsNaN(pausedAt)) { started += Now - pausedAt; pausedAt = float.NaN; } }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { LastOneShot = clip; OneShotCount++; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
