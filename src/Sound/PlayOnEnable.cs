/*
 * Plays the sound each time this component becomes enabled.
 */
namespace Railways.Sound
{
    public class PlayOnEnable : PlaySoundBase
    {
        private void OnEnable()
        {
            Play();
        }
    }
}
