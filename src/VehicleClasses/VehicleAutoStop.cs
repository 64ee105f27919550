/*
 * Stops its vehicle when the VehicleDetection on the same object reports another vehicle, and
 * restarts it when that vehicle is gone, but only if this component did the stopping. Subclasses
 * can clear Active, and the base sets VehicleCrashed when the vehicle dies; either blocks both
 * stopping and restarting.
 */
using UnityEngine;

namespace Railways.VehicleClasses
{
    public class VehicleAutoStop : MonoBehaviour
    {
        protected Vehicle vehicle;
        VehicleDetection detection;
        bool stoppedByDetection;

        protected bool Active { get; set; } = true;
        protected bool VehicleCrashed { get; set; }

        protected virtual void Start()
        {
            LoadComponents();

            // Without a Vehicle no events are hooked, so the component does nothing.
            if (vehicle)
            {
                AddMovementEvents();
                AddDeactivateEvents();
            }
        }

        protected void LoadComponents()
        {
            vehicle = GetComponent<Vehicle>();
            detection = GetComponent<VehicleDetection>();
        }

        protected void AddMovementEvents()
        {
            if (!detection)
                return;

            detection.OnVehicleDetected += d => VehicleDetected();
            detection.OnVehicleGone += d => VehicleGone();
        }

        protected virtual void AddDeactivateEvents()
        {
            vehicle.OnVehicleDead += () => VehicleCrashed = true;
        }

        void VehicleDetected()
        {
            // A vehicle that is already stopped is not marked, so VehicleGone will not start it
            // later.
            if (!Active || VehicleCrashed || !vehicle.IsMoving)
                return;

            stoppedByDetection = true;
            vehicle.StopMoving();
        }

        void VehicleGone()
        {
            if (!stoppedByDetection)
                return;

            stoppedByDetection = false;
            if (Active && !VehicleCrashed)
                vehicle.StartMoving();
        }
    }
}
