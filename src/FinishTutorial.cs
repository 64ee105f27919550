/*
 * Final tutorial step. It shows the next instruction and ends when the last passenger carrier
 * found under the vehicle reports full. The full handler is attached in Begin and detached in
 * Finish before the base Finish runs.
 */
using UnityEngine;
using Railways.VehicleClasses;


namespace Railways
{
    namespace TutorialSystem
    {
        class FinishTutorial : TutorailState
        {
            VehiclePassengerCarrier[] passengerCarriers;
            #region TutorialState
            public override void Begin(TutorialManager manager)
            {
                base.Begin(manager);
                GetPassengerCarrierComponent();
                AddCarrierFullEvent();
                Manager.UI.ShowNext();
            }
            #endregion

            private void GetPassengerCarrierComponent()
            {
                passengerCarriers = Manager.Vehicle.GetComponentsInChildren<VehiclePassengerCarrier>();
            }

            private void AddCarrierFullEvent()
            {
                // Only the last carrier in the GetComponentsInChildren order is watched. The Unity
                // object check skips a destroyed or missing one, and an empty array attaches
                // nothing.
                if (passengerCarriers.Length > 0 && passengerCarriers[passengerCarriers.Length - 1])
                {
                    VehiclePassengerCarrier carrier = passengerCarriers[passengerCarriers.Length - 1];
                    carrier.OnCarrierFull += Finish;
                }
            }
            private void RemoveCarrierFullEvent()
            {
                if (passengerCarriers.Length > 0 && passengerCarriers[passengerCarriers.Length - 1])
                {
                    VehiclePassengerCarrier carrier = passengerCarriers[passengerCarriers.Length - 1];
                    carrier.OnCarrierFull -= Finish;
                }
            }
            public override void Finish()
            {
                // Detaching first stops a later full event from calling Finish a second time.
                RemoveCarrierFullEvent();
                base.Finish();
            }
        }
    }
}
