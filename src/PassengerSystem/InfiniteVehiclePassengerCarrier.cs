
/*
 * A passenger carrier with no capacity limit for the endless mode. It searches for passengers on
 * every delayed update and reports each boarding to the endless-mode level manager before raising
 * the boarded event. It ignores deactivation while passenger entry is allowed and the level is
 * active.
 */
using Railways.GameplayModes;
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways.PassengerSystem
{
    public class InfiniteVehiclePassengerCarrier : VehiclePassengerCarrier
    {
        private bool AllowPassenger = false;

        public override void Init(GameColorType colorType)
        {
            DelayedUpdatedWait = 0.05f;
            base.Init(colorType);
            // Assigned after base.Init, so this zero holds once base setup has run.
            MaxPassenger = 0;
        }

        public override void Deactivate()
        {
            if (AllowPassenger == false || LevelManager.Instance.LevelActive == false)
            {
                base.Deactivate();
            }
        }

        protected override void DelayedUpdate()
        {
            SearchForPassengers();
        }

        public override void PassengerBoaredOnVehicle(Passenger passenger)
        {
            EndlessModeLevelManager.Instance.PassengerBoarded();
            OnPassengerBoarded?.Invoke(passenger);
        }

        protected override void CheckIfMaxPassengerBoarded()
        {
        }

        public void SetPassengerEntry(bool allowEntry)
        {
            AllowPassenger = allowEntry;
        }
    }
}
