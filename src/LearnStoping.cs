/*
 * Tutorial step that teaches tapping the vehicle. It plays a tap hint, disables dragging and
 * finishes on the input handler's first tap. Finish stops the hint, restores dragging and detaches
 * the tap handler, then runs the base Finish.
 */
using UnityEngine;
using Railways.VehicleClasses;

namespace Railways
{
    namespace TutorialSystem
    {

    class LearnStoping : TutorailState
    {
        VehiclePathConnectorHandler vehicleDrager;
        VehicleInputHandler vehicleInput;

        #region TutorialState
            public override void Awake(TutorialManager manager)
            {
                base.Awake(manager);
                // Awake runs for every state when the manager starts, so this fades out any
                // tutorial text before the first step begins.
                Manager.UI.FadeOutText();
            }
        public override void Begin(TutorialManager manager)
        {
            base.Begin(manager);
            GetRequiredComponents();
            Manager.UI.ShowNext();
            Manager.Effects.PlayTapAnimation(Manager.Vehicle);
            ToggleVehicleDrag(false);
            AddTapEvent();
        }
        #endregion
        private void GetRequiredComponents()
        {
            vehicleDrager = Manager.Vehicle.GetComponent<VehiclePathConnectorHandler>();
            vehicleInput = Manager.Vehicle.GetComponent<VehicleInputHandler>();
        }
        #region EventHandling
        private void AddTapEvent()
        {
            if (vehicleInput)
                vehicleInput.OnTap += Finish;
        }
        private void RemoveTapEvent()
        {
            if (vehicleInput)
                vehicleInput.OnTap -= Finish;
        }
        #endregion

        #region VehicleDragging
        private void ToggleVehicleDrag(bool value)
        {
            if (vehicleDrager)
                vehicleDrager.Active = value;
        }
        #endregion
        #region Finish
        public override void Finish()
        {

            Manager.Effects.StopTapAnimation();
            ToggleVehicleDrag(true);
            // Detaching stops later taps from calling Finish again after the step has moved on.
            RemoveTapEvent();
            base.Finish();
        }
        #endregion
    }
    }
}
