using UnityEngine;

namespace Helper.Sound
{
    public class GameSound
    {
        public int Id { get; }
        public GameSoundType Type { get; }
        public AudioSource AudioSource { get; }
        public float Volume { get; }
        internal float TimeLeft { get; set; }

        public GameSound(int id, GameSoundType type, AudioSource audioSource, float volume)
        {
            Id = id;
            Type = type;
            AudioSource = audioSource;
            Volume = volume;
            TimeLeft = audioSource.clip ? audioSource.clip.length : 0;
        }
    }
}
