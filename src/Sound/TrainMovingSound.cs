/*
 * Shares one looping 3D moving sound among all trains in a scene. The static ID and
 * currentlyMoving track the loop and how many vehicles move: the first mover starts the loop and
 * the last to stop ends it. Movement toggles, pause and unpause adjust the count. A level end
 * removes this vehicle's share and blocks further changes, and each scene load resets the shared
 * state.
 */
using Railways.VehicleClasses;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Railways.Sound
{
    /// <summary>
    /// This class manages the train moving sound.
    /// </summary>
    public class TrainMovingSound : MonoBehaviour
    {
        private bool Active { get; set; } = true;

        [SerializeField]
        private AudioClip moveSFX;

        [SerializeField]
        private float volume = 1.0f;

        Vehicle vehicle;

        /// <summary>
        /// ID is the shared loop's handle, -1 when none. currentlyMoving counts moving vehicles
        /// across every instance.
        /// </summary>
        static int ID, currentlyMoving;

        static bool initialized;

        private void Awake()
        {
            if (!initialized)
            {
                SceneManager.sceneLoaded += ResetCurrentMoving;
                GamePauseManager.OnGamePaused += GamePaused;
                GamePauseManager.OnGameUnpaused += GameUnpaused;
            }
        }

        private void ResetCurrentMoving(Scene arg0, LoadSceneMode arg1)
        {
            ID = -1;
            currentlyMoving = 0;
        }

        private void Start()
        {
            vehicle = GetComponent<Vehicle>();
            vehicle.OnToggleMovement += VehicleMovementChanged;

            if (LevelManager.Instance)
            {
                LevelManager.Instance.OnLevelOver += LevelOver;
            }
        }

        private void LevelOver(LevelResult r)
        {
            Stoped();
            Active = false;
        }

        private void VehicleMovementChanged()
        {
            if (vehicle.IsMoving) Moving();
            else Stoped();
        }

        void Moving()
        {
            if (!Active) return;

            // Before the first scene-load reset, ID is still 0, but the currentlyMoving == 0 test
            // still starts the loop.
            if (ID == -1 || currentlyMoving == 0)
            {
                ID = SoundManager.PlayLoopingSound(Helper.TordaZaObject.MainObject, moveSFX, volume);

                // Setting 3D sound settings.
                var source = Helper.AutoInstanstiate<Helper.Sound.SoundManager>.Instance.GetGameSound(ID, Helper.Sound.GameSoundType.Sound);
                // Full spatial blend with linear rolloff fades the loop to silence at 30 units
                // from the listener.
                source.AudioSource.spatialBlend = 1.0f;
                source.AudioSource.rolloffMode = AudioRolloffMode.Linear;
                source.AudioSource.minDistance = 0.0f;
                source.AudioSource.maxDistance = 30.0f;
            }
            currentlyMoving++;
        }

        void Stoped()
        {
            if (!Active) return;

            currentlyMoving--;
            // ID is not cleared after stopping; the next mover restarts the loop through the
            // currentlyMoving == 0 check.
            if (currentlyMoving == 0 && ID != -1)
            {
                SoundManager.StopSound(ID);
            }
        }

        /// <summary>
        /// Pausing takes moving vehicles out of the count so the loop can stop, and unpausing puts
        /// them back.
        /// </summary>
        void GamePaused()
        {
            if (vehicle.IsMoving) Stoped();
        }

        void GameUnpaused()
        {
            if (vehicle.IsMoving) Moving();
        }
    }
}
