/*
 * Plays a vehicle's stop, go, pulse, crash and caution sounds from events on the same GameObject.
 * Stop, go and caution sounds play only between reaching the start point and reaching the end
 * point. After the level ends the volume drops to 0, which silences everything except crashes,
 * since they always play at full volume.
 */
using Railways.Effects.VehicleEffects;
using Helper;
using Helper.Extensions;
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways.Sound
{
    public class VehicleSounds : MonoBehaviour
    {
        private float volume = 1.00f;
        [SerializeField]
        private AudioClip Stop;
        [SerializeField]
        private AudioClip Go;
        [SerializeField]
        private AudioClip PulseSound;
        [SerializeField]
        private AudioClip[] Crash;
        [SerializeField]
        private AudioClip[] Caution;

        private bool canPlayCaution = true;

        Vehicle vehicle;

        private const float Caution_Timer_Duration = 1.0f;

        bool withinEndPointLimit = false;

        private void Start()
        {
            if (LevelManager.Instance)
            {
                LevelManager.Instance.OnLevelOver += (LevelResult r) => { volume = 0; };
            }

            // Components are looked up and hooked only after 0.1 s, so vehicle stays null until
            // then.
            gameObject.WaitFor(0.1f, () =>
            {
                vehicle = GetComponent<Vehicle>();
                var pulseDrawer = GetComponent<VehiclePulseDrawer>();
                var detection = GetComponent<VehicleDetection>();

                var start = GetComponent<VehicleClasses.VehicleReachedStartPoint>();
                var end = GetComponent<VehicleClasses.VehicleReachedEndPoint>();

                vehicle.OnToggleMovement += VehicleMovementChanged;
                vehicle.OnVehicleDead += PlayCrashed;

                if (pulseDrawer)
                {
                    pulseDrawer.OnPulseSpawn += PlayPulseSound;
                }

                if (detection)
                {
                    detection.OnVehicleDetected += PlayCaution;
                }

                // Without both point components, withinEndPointLimit stays false and stop, go and
                // caution never play.
                if (start && end)
                {
                    start.OnReachedStartPoint += () => { withinEndPointLimit = true; };
                    end.OnReachedEndPoint += () => { withinEndPointLimit = false; };
                }
            });
        }

        private void VehicleMovementChanged()
        {
            if (!withinEndPointLimit) return;

            if (vehicle.IsMoving) PlayGo();
            else PlayStop();
        }

        void PlayStop()
        {
            SoundManager.PlaySound(Stop, volume);
        }

        void PlayGo()
        {
            SoundManager.PlaySound(Go, volume);
        }

        void PlayPulseSound()
        {
            SoundManager.PlaySound(PulseSound, volume);
        }

        /// <summary>
        /// An empty Crash array plays nothing; otherwise one clip is picked at random.
        /// </summary>
        void PlayCrashed()
        {
            if (Crash.Length == 0) return;
            SoundManager.PlaySound(ArrayHelper.SelectRandom(Crash), 1f);
        }

        /// <summary>
        /// Caution is throttled: after one plays, canPlayCaution blocks the next for
        /// Caution_Timer_Duration, 1 second.
        /// </summary>
        void PlayCaution(VehicleDetection vd)
        {
            if (Caution.Length != 0 && canPlayCaution && withinEndPointLimit)
            {
                SoundManager.PlaySound(ArrayHelper.SelectRandom(Caution), volume);
                canPlayCaution = false;

                gameObject.WaitFor(Caution_Timer_Duration, () =>
               {
                   canPlayCaution = true;
               });
            }
        }
    }
}
