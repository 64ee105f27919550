/*
 * Sound channels; each value's integer indexes SoundManager's volume array (Sound 0, Music 1).
 */
namespace Helper.Sound
{
    public enum GameSoundType { Sound, Music }
}
