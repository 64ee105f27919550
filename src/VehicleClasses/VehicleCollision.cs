/*
 * Detects trigger contacts between vehicles and makes both sides crash. Each valid hit spawns
 * debris at the midpoint, turns the collider solid, reports the vehicle dead and stops its
 * movement. Collisions are also disabled when the level ends.
 */
using UnityEngine;

namespace Railways.VehicleClasses
{
    public class VehicleCollision : MonoBehaviour
    {
        [SerializeField] protected Collider2D collider;
        protected Vehicle vehicle;
        protected VehicleMovement movement;

        protected virtual void Start()
        {
            if (LevelManager.Instance)
                LevelManager.Instance.OnLevelOver += (LevelResult r) => DisableCollisions();

            vehicle = GetComponent<Vehicle>();
            movement = GetComponent<VehicleMovement>();
        }

        private void DisableCollisions()
        {
            // Unity's overloaded bool is false for a destroyed component, so a late level-over
            // event is ignored.
            if (this)
                enabled = false;
        }

        protected virtual void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled)
                return;


            VehicleCollision otherVehicle = collision.GetComponent<VehicleCollision>();
            if (ValidCollision(otherVehicle))
            {
                // Both sides explode here, and Explode disables each side. The other object's own
                // trigger callback then fails ValidCollision and does nothing, so the crash
                // happens once.
                Explode(otherVehicle);
                otherVehicle.Explode(this);
            }
        }

        private bool ValidCollision(VehicleCollision otherVehicle)
        {
            return otherVehicle
                && otherVehicle.enabled
                && otherVehicle.vehicle != vehicle;
        }

        protected virtual void Explode(VehicleCollision otherVehicle)
        {
            SpawnDebrisEffect(otherVehicle);
            TurnOffVehicle();
        }

        protected virtual void SpawnDebrisEffect(VehicleCollision otherVehicle)
        {
            // Debris appears halfway between the two colliders' positions.
            Vector3 spawnPos = Vector3.Lerp(transform.position, otherVehicle.transform.position, 0.5f);
            SpawnManager.Spawn(BasicSpawner.DebrisPrefab, spawnPos, Quaternion.identity)
                .SetColor(transform.GetComponentInParent<GameColorType>(), otherVehicle.transform.GetComponentInParent<GameColorType>());
        }

        protected virtual void TurnOffVehicle()
        {
            enabled = false;

            if (collider)
                collider.isTrigger = false;

            if (vehicle)
                vehicle.VehicleDead();

            if (movement)
                GetComponent<VehicleMovement>().enabled = false;
        }
    }
}
