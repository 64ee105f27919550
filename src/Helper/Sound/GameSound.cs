/*
 * Immutable record of one sound SoundManager played: its id, channel, source, and base volume
 * before the channel volume is applied.
 */
using UnityEngine;

namespace Helper.Sound
{
    public class GameSound
    {
        public int Id { get; }
        public GameSoundType Type { get; }
        public AudioSource AudioSource { get; }
        public float Volume { get; }

        public GameSound(int id, GameSoundType type, AudioSource audioSource, float volume)
        {
            Id = id;
            Type = type;
            AudioSource = audioSource;
            Volume = volume;
        }
    }
}
