/*
 * Relays a vehicle's movement and death events to every VehicleAnimation on this object or its
 * children. Moving plays idle, halting plays stop, and death disables playback.
 */
using UnityEngine;

namespace Railways.VehicleClasses {
    public class VehicleAnimationHandler : MonoBehaviour {
        private Vehicle vehicle;
        private VehicleAnimation[] animations;

        private void Start () {
            vehicle = GetComponent<Vehicle>();
            // Collected once at Start, so animations added later are not driven.
            animations = transform.GetComponentsInChildren<VehicleAnimation>();
            vehicle.OnToggleMovement += ToggleMovement;
            vehicle.OnVehicleDead += StopAllAnimations;
        }

        private void ToggleMovement () {
            // The event carries no value, so IsMoving is read at event time to choose the state.
            if (vehicle.IsMoving) {
                PlayIdle();
            }
            else {
                PlayStop();
            }
        }

        private void PlayIdle () {
            foreach (var item in animations) {
                item.PlayIdle();
            }
        }
        
        private void PlayStop () {
            foreach (var item in animations) {
                item.PlayStop();
            }
        }

        private void StopAllAnimations () {
            foreach (var item in animations) {
                item.StopPlayback();
            }
        }
    }
}
