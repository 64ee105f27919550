/*
 * Spawns a caution animator at the vehicle's UI spawn point. It plays Play when the sibling
 * VehicleDetection reports a vehicle and Stop when that vehicle is gone. Events are wired, and
 * Active is set, only when both the detector and the spawned animator exist. When the level ends,
 * it stops the animation and ignores later detections.
 */
using Helper;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    class CautionEffect
    {
        private Animator cautionObject;
        /// <summary>
        /// Stays false unless the constructor wires the events, and gates both animation calls.
        /// </summary>
        private bool Active;
        /// <summary>
        /// Hashes are computed once and shared by every instance.
        /// </summary>
        private static int Play = Animator.StringToHash("Play");
        private static int Stop = Animator.StringToHash("Stop");

        public CautionEffect(VehicleUIAnimation animation)
        {
            var detector = animation.GetComponent<VehicleClasses.VehicleDetection>();

            CreateCautionObject(animation);

            if (detector != null && cautionObject != null)
            {
                // The handlers ignore the detected object they receive.
                detector.OnVehicleDetected += (a) => PlayAnimation();
                detector.OnVehicleGone += (a) => StopAnimation();

                if (LevelManager.Instance)
                {
                    LevelManager.Instance.OnLevelOver += (r) => MakeInactive();
                }

                Active = true;
            }

            ShowError.ShowComponentNotFoundError<VehicleClasses.VehicleDetection, CautionEffect>(
                detector,
                this,
                animation.gameObject);
            ShowError.ShowNullReferenceError(cautionObject, "Caution Effect is null.", animation.gameObject);
        }

        private void CreateCautionObject(VehicleUIAnimation vehicleUI)
        {
            if (cautionObject == null)
            {
                cautionObject = SpawnManager.Spawn(vehicleUI.CautionAnimatorPrefab, vehicleUI.UISpawnPosition);
                cautionObject.transform.localPosition = Vector3.zero;
                cautionObject.transform.localRotation = Quaternion.identity;
            }
        }

        private void PlayAnimation()
        {
            if (cautionObject == null || Active == false) return;
            cautionObject.Play(Play);
        }
        private void StopAnimation()
        {
            if (cautionObject == null || Active == false) return;
            cautionObject.Play(Stop);
        }

        private void MakeInactive()
        {
            // Stop must run before Active is cleared, because StopAnimation returns early when
            // inactive.
            StopAnimation();
            Active = false;
        }
    }
}
