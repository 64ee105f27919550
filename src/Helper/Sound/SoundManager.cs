/*
 * Play takes a pooled or new AudioSource, sets it to base volume times channel volume and records
 * a GameSound, and Update and Stop hand the source back through Release. SetVolume rescales every
 * recorded sound on a channel from its stored base volume, and the music source from musicVolume,
 * so changing a channel twice doesn't compound.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Helper.Sound
{
    // Owns the AudioSources: every played sound gets an id; finished one-shots give their source back for reuse.
    // Each channel (GameSoundType) has a volume applied to what plays on it; music has its own looping source.
    public class SoundManager : MonoBehaviour
    {
        readonly List<GameSound> sounds = new List<GameSound>();
        readonly Stack<AudioSource> freeSources = new Stack<AudioSource>();
        /// <summary>
        /// Indexed by (int)GameSoundType; both channels start at full volume.
        /// </summary>
        readonly float[] volumes = { 1, 1 };
        AudioSource musicSource;
        float musicVolume = 1;
        /// <summary>
        /// Ids come from pre-increment, so the first id is 1 and 0 is never handed out.
        /// </summary>
        int lastId;

        public AudioSource MusicSource
        {
            get
            {
                // Created on first use; until then SetVolume has no music source to update.
                if (!musicSource)
                {
                    musicSource = gameObject.AddComponent<AudioSource>();
                    musicSource.loop = true;
                }
                return musicSource;
            }
        }

        public float MusicVolume
        {
            get => musicVolume;
            set
            {
                musicVolume = value;
                // Example: MusicVolume 0.5 with the Music channel at 0.4 gives the source 0.2.
                MusicSource.volume = value * GetVolume(GameSoundType.Music);
            }
        }

        public void PlayMusic(AudioClip clip, float volume)
        {
            MusicSource.clip = clip;
            MusicVolume = volume;
            MusicSource.Play();
        }

        public int Play(AudioClip clip, float volume, bool loop, GameSoundType type)
        {
            // Reuses a released source when one exists; otherwise the pool grows by adding another
            // component.
            var source = freeSources.Count > 0 ? freeSources.Pop() : gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;
            source.volume = volume * GetVolume(type);
            // 0 makes the sound fully 2D, unaffected by listener position.
            source.spatialBlend = 0;
            source.Play();

            var sound = new GameSound(++lastId, type, source, volume);
            sounds.Add(sound);
            return sound.Id;
        }

        public void Stop(int id)
        {
            int index = sounds.FindIndex(s => s.Id == id);
            if (index >= 0) Release(index);
        }

        /// <summary>
        /// Matches both id and type, so asking with the wrong type gives null.
        /// </summary>
        public GameSound GetGameSound(int id, GameSoundType type) => sounds.Find(s => s.Id == id && s.Type == type);

        public float GetVolume(GameSoundType type) => volumes[(int)type];

        public void SetVolume(GameSoundType type, float volume)
        {
            volumes[(int)type] = volume;
            foreach (var sound in sounds)
            {
                if (sound.Type == type) sound.AudioSource.volume = sound.Volume * volume;
            }
            if (type == GameSoundType.Music && musicSource) musicSource.volume = musicVolume * volume;
        }

        void Update()
        {
            // Walks backwards because Release removes index i, which would otherwise skip the next
            // entry.
            for (int i = sounds.Count - 1; i >= 0; i--)
            {
                var source = sounds[i].AudioSource;
                // Looping sounds stay until Stop; a one-shot is released once it stops playing or
                // has no clip.
                if (!source.loop && !(source.clip && source.isPlaying)) Release(i);
            }
        }

        void Release(int index)
        {
            var source = sounds[index].AudioSource;
            sounds.RemoveAt(index);
            source.Stop();
            source.clip = null;
            freeSources.Push(source);
        }
    }
}
