/*
 * Tutorial step that turns off vehicle dragging and finishes the first time the vehicle toggles
 * its movement. Finish turns dragging back on and detaches the movement handler before the base
 * Finish runs.
 */
using UnityEngine;
using Railways.VehicleClasses;

namespace Railways
{
    namespace TutorialSystem
    {

        class LearnStopTimer : TutorailState
        {
            VehiclePathConnectorHandler vehicleDrager;

            #region TutorialState
            public override void Begin(TutorialManager manager)
            {
                base.Begin(manager);
                GetRequiredComponents();
                Manager.UI.ShowNext();
                // Dragging is held off so that toggling movement is the only way through this
                // step.
                ToggleVehicleDrag(false);
                AddVehicleMovedEvent();
            }

            #endregion

            private void GetRequiredComponents()
            {
                vehicleDrager = Manager.Vehicle.GetComponent<VehiclePathConnectorHandler>();
            }

            #region EventHandling
            private void AddVehicleMovedEvent()
            {
                Manager.Vehicle.OnToggleMovement += Finish;
            }
            private void RemoveVehicleMovedEvent()
            {
                Manager.Vehicle.OnToggleMovement -= Finish;
            }
            #endregion

            #region VehicleDragging
            private void ToggleVehicleDrag(bool value)
            {
                // Does nothing when the vehicle has no path-connector handler.
                if (vehicleDrager)
                    vehicleDrager.Active = value;
            }
            #endregion

            #region Finish
            public override void Finish()
            {
                // Dragging is re-enabled before the base Finish, so it is available again when the
                // manager moves on to the next state.
                ToggleVehicleDrag(true);
                RemoveVehicleMovedEvent();
                base.Finish();
            }
            #endregion
        }
    }
}
