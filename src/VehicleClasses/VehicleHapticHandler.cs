/*
 * Plays device vibration for a vehicle: a light buzz when movement toggles and a heavy one on a
 * crash. Subscription to the Vehicle events is deferred briefly after Start.
 */
using UnityEngine;
using Railways.PathClasses;

namespace Railways.VehicleClasses
{
    public class VehicleHapticHandler : MonoBehaviour
    {
        protected Vehicle vehicle;

        public bool Active => enabled;

        void Start()
        {
            // The event hookup runs 0.1 seconds after Start through the coroutine helper, not
            // immediately.
            Helper.CoroutinedFunctions.WaitFor(0.1f, AddEvents);
        }

        protected virtual void AddEvents()
        {
            // A handler that is disabled at hookup time never subscribes. The callbacks also check
            // again, so disabling later silences them.
            if (!Active)
                return;

            vehicle = GetComponent<Vehicle>();

            if (vehicle)
            {
                vehicle.OnVehicleDead += OnCrash;
                vehicle.OnToggleMovement += OnToggleMovement;
            }

            ShowError.ShowComponentNotFoundError<Vehicle, VehicleHapticHandler>(vehicle, this);
        }

        void OnToggleMovement()
        {
            if (!Active)
                return;

            VibrationManager.VibrateLight();
        }

        void OnCrash()
        {
            if (!Active)
                return;

            VibrationManager.VibrateHeavy();
        }
    }
}
