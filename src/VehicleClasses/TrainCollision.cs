/*
 * Handles a crash for a vehicle built from several collision parts under one parent. On explosion
 * every sibling part is switched off, debris spawns between the two colliders, and the vehicle is
 * reported dead.
 */
using Railways.Effects;
using UnityEngine;

namespace Railways.VehicleClasses
{
    public class TrainCollision : VehicleCollision
    {
        protected override void Start()
        {
            base.Start();
            // Replaces the base lookup with a search of this object and its parents, so parts
            // placed below the Vehicle still find it.
            vehicle = transform.GetComponentInParent<Vehicle>();
        }

        protected override void Explode(VehicleCollision otherVehicle)
        {
            TurnOffAllParts();
            SpawnDebrisEffect(otherVehicle);

            if (vehicle)
            {
                vehicle.VehicleDead();
            }
        }

        private void TurnOffAllParts()
        {
            foreach (TrainCollision c in transform.parent.GetComponentsInChildren<TrainCollision>())
            {
                c.TurnOffVehicle();
            }
        }

        protected override void TurnOffVehicle()
        {
            // Unlike the base version, this only disables the vehicle component, so switching off
            // each part does not fire the death event again.
            enabled = false;

            if (collider)
                collider.isTrigger = false;

            if (vehicle)
                vehicle.enabled = false;

            if (movement)
                movement.enabled = false;
        }
    }
}
