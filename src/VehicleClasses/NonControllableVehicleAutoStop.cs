/*
 * Keeps the auto-stop switched off during play and switches it on once the level ends. When a
 * vehicle is found, it hooks movement and deactivate events and flags a crash when that vehicle
 * dies.
 */
using UnityEngine;
using Railways.PathClasses;

namespace Railways.VehicleClasses
{
    public class NonControllableVehicleAutoStop : VehicleAutoStop
    {
        protected override void Start()
        {
            LoadComponents();

            if (vehicle)
            {
                AddMovementEvents();
                AddDeactivateEvents();

                Active = false;
            }
        }

        protected override void AddDeactivateEvents()
        {
            vehicle.OnVehicleDead += () => VehicleCrashed = true;

            if (LevelManager.Instance)
                LevelManager.Instance.OnLevelOver += (LevelResult r) => Active = true;
        }
    }
}
