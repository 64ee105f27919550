/*
 * Turns vehicles from the menu's spawner into scenery. Their haptic handler is disabled, and every
 * passenger carrier is muted with a maximum of zero passengers.
 */
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;
using UnityEngine;

namespace Railways.UI.MainMenuSystem {
    public class ModifyMainMenuTrains : MonoBehaviour {
        [SerializeField] private ExtraSpawner spawner;

        private void Awake () {
            if (spawner) {
                spawner.OnVehicleSpawn += OnVehicleSpawned;
            }
        }

        private void OnVehicleSpawned (Vehicle v) {
            TurnOffHaptic(v);
            SetToFull(v);
        }

        private void TurnOffHaptic (Vehicle v) {
            // The spawned vehicle must carry a VehicleHapticHandler for this access to succeed.
            v.GetComponent<VehicleHapticHandler>().enabled = false;
        }

        private void SetToFull (Vehicle v) {
            if (v is Train) {
                var train = v as Train;
                // A train gains carriers as carriages are added after spawn, so the change is
                // reapplied on each addition to every carrier under the vehicle.
                train.OnCarriageAdded += () => { SetPassengerCountToZero(v); };
            }
            else {
                SetPassengerCountToZero(v);
            }
        }

        private void SetPassengerCountToZero (Vehicle v) {
            var carriers = v.GetComponentsInChildren<VehiclePassengerCarrier>();
            for (var i = 0; i < carriers.Length; i++) {
                carriers[i].Mute = true;
                carriers[i].MaxPassenger = 0;
            }
        }
    }
}
