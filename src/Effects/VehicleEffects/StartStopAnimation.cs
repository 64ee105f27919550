/*
 * Spawns a tap animator at the vehicle's UI spawn point. Each time the sibling Vehicle toggles
 * movement, it plays the Vehicle_Moving state if IsMoving is true and the Vehicle_Stoped state if
 * not. When the level ends, the animator is despawned and later toggles are ignored. Active
 * becomes true only when a Vehicle is found.
 */
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    class StartStopAnimation
    {
        static readonly int Vehicle_Moving = Animator.StringToHash("Stop");
        static readonly int Vehicle_Stoped = Animator.StringToHash("Start");

        private VehicleUIAnimation vehicleUI;
        private Vehicle vehicle;
        Animator tapObject;

        private bool Active;

        public StartStopAnimation(VehicleUIAnimation ui)
        {
            vehicleUI = ui;
            CreateTapObject();

            vehicle = vehicleUI.GetComponent<Vehicle>();
            if (vehicle)
            {
                vehicle.OnToggleMovement += OnTap;
                Active = true;
            }

            if (LevelManager.Instance)
                LevelManager.Instance.OnLevelOver += OnLevelOver;
        }

        private void CreateTapObject()
        {
            if (tapObject == null)
            {
                tapObject = SpawnManager.Spawn(vehicleUI.TapAnimatorPrefab, vehicleUI.UISpawnPosition);
                tapObject.transform.localPosition = Vector3.zero;
                tapObject.transform.localRotation = Quaternion.identity;
            }
        }

        private void OnTap()
        {
            // After OnLevelOver the animator has been despawned, so this guard keeps later toggles
            // from playing it.
            if (!Active) return;
            if (vehicle.IsMoving) VehicleMoving();
            else VehicleStoped();
        }

        private void VehicleMoving()
        {
            tapObject.Play(Vehicle_Moving);
        }

        private void VehicleStoped()
        {
            tapObject.Play(Vehicle_Stoped);
        }

        private void OnLevelOver(LevelResult r)
        {
            SpawnManager.Despawn(tapObject);
            Active = false;
        }
    }
}
