using UnityEngine;

namespace Railways.Sound
{
    /// <summary>
    /// This is the base class, which you should refer if you want
    /// to play a sound when something happens in the game.
    /// </summary>
    public class PlaySoundBase : MonoBehaviour
    {
        [SerializeField] AudioClip clip;

        /// <summary>
        /// Subclasses call this when their trigger fires. The volume is always 1.
        /// </summary>
        protected virtual void Play()
        {
            // If having any clip attached then only play it.
            if (clip)
            {
                SoundManager.PlaySound(clip, 1f);
            }
        }
    }
}
