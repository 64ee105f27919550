// Stand-in for the Unity engine (not rebuilt): AudioSource and AudioClip (play state only; there is no sound device).
namespace UnityEngine
{
    public enum AudioRolloffMode { Linear = 1 }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f;
        public bool loop;
        public AudioRolloffMode rolloffMode;
        float started = float.NegativeInfinity;

        static float Now => Time.unscaledTime;

        // Playback ends by itself after the clip's length (scaled by pitch) unless it loops.
        public bool isPlaying =>
            started > float.NegativeInfinity && (loop || clip == null || pitch <= 0f || (Now - started) * pitch < clip.length);

        public void Play() => started = Now;
        public void Stop() => started = float.NegativeInfinity;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
