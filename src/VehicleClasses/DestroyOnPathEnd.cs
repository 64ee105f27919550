/*
 * Despawns its vehicle through the spawn manager, with zero delay, as soon as the vehicle reports
 * a completed loop. Without a Vehicle component it does nothing.
 */
using UnityEngine;

namespace Railways.VehicleClasses {
    public class DestroyOnPathEnd : MonoBehaviour {
        private Vehicle vehicle;


        private void Start () {
            vehicle = GetComponent<Vehicle>();
            if (vehicle) {
                vehicle.OnLoopCompleted += LoopCompleted;
            }
        }

        private void LoopCompleted () {
            SpawnManager.Despawn<Vehicle>(vehicle, 0f);
        }
    }
}
