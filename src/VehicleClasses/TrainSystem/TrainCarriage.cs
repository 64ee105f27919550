/*
 * Runs one carriage of a train, which holds its own VehicleMovement and passenger carrier. The
 * manager calls Init with the carriage's index and whether it is the last one.
 * StartTakingPassengers later links the carrier to the colour found on a parent object. From then
 * on, boarding is reported to the timed-mode progress and a full carrier is reported through
 * OnCarriageFull. Passenger entry is switched off when the level ends.
 */
using Railways.PassengerSystem;
using System;
using UnityEngine;

namespace Railways.VehicleClasses.TrainSystem
{
    public class TrainCarriage : MonoBehaviour
    {
        [SerializeField]
        private VehicleMovement movement;

        [SerializeField]
        public VehiclePassengerCarrier carrier;
        private GameColorType colorType;

        [SerializeField]
        private bool debug = true;

        public int CarriageIndex { get; private set; }
        public bool IsLast { get; private set; }
        public VehicleMovement Movement { get => movement; }

        public int MaxPassengerCapacity { get => carrier.MaxPassenger; }
        public int TotalPassenger { get => carrier.PassengerOnBoard; }
        
        public Action<TrainCarriage> OnCarriageFull { get; set; }

        
        public void Init(int carriageIndex, bool isLast) 
        {
            CarriageIndex = carriageIndex;
            IsLast = isLast;
        }

        public void Start()
        {
            if (LevelManager.Instance) 
            {
                LevelManager.Instance.OnLevelOver += (LevelResult r) => { StopPassengerEntry(); };
            }
        }


        public void StartTakingPassengers() 
        {
            colorType = GetComponentInParent<GameColorType>();

            // Boarding is wired up only when the movement, colour and carrier are all present;
            // otherwise the carriage takes no passengers.
            if (movement && colorType && carrier) 
            {
                // These subscriptions are made on each call, so calling this twice would add the
                // handlers twice.
                carrier.OnPassengerBoarded += PassengerBoarded;
                carrier.OnCarrierFull += CarriageFull;

                carrier.Init(colorType);
            }
        }

        private void PassengerBoarded(Passenger p) 
        {
            TimedModeProgressManager.PassengerBoarded();
        }

        private void CarriageFull() 
        {            
            OnCarriageFull?.Invoke(this);
        }

        public void StopPassengerEntry() 
        {
            if (carrier) 
            {
                carrier.Deactivate();
            }
        }
    }
}
