/*
 * Plays the sound whenever the assigned VehicleDetection reports a vehicle while the level is
 * active. With no detection assigned, it never plays.
 */
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways.Sound
{
    public class PlayOnVehicleDetected : PlaySoundBase
    {
        [SerializeField] private VehicleDetection detection;

        private void Start()
        {
            if (detection)
            {
                detection.OnVehicleDetected += VehicleDetected;
            }
        }

        private void VehicleDetected(VehicleDetection v)
        {
            if (LevelManager.Instance.LevelActive)
            {
                Play();
            }
        }
    }
}
