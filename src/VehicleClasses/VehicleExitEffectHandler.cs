/*
 * Creates the hover-effect and incoming-arrow helpers for its vehicle at start and advances both
 * every physics step. FixedUpdate relies on Start having created them.
 */
using Helper;
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using UnityEngine;

namespace Railways.VehicleClasses {
    public class VehicleExitEffectHandler : MonoBehaviour {
        private Vehicle vehicle;

        private VehicleHoverEffectHandler hoverEffectHandler;
        private VehicleIncomingArrowHandler incomingArrowHandler;

        private void Start () {
            vehicle = GetComponent<Vehicle>();

            hoverEffectHandler = new VehicleHoverEffectHandler(vehicle);
            incomingArrowHandler = new VehicleIncomingArrowHandler(vehicle);
        }

        private void FixedUpdate () {
            hoverEffectHandler.FixedUpdate();
            incomingArrowHandler.FixedUpdate();
        }
    }
}
