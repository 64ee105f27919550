/*
 * Collects passengers within a radius into a vehicle up to a capacity. After Init with a color, a
 * slow update polls for nearby passengers while there is room. Each reported boarding raises the
 * count, checks whether the carrier is full and raises OnPassengerBoarded.
 */
using System;
using UnityEngine;
using Railways.PassengerSystem;

namespace Railways.VehicleClasses
{
    public class VehiclePassengerCarrier : MonoBehaviour
    {
        [SerializeField, Range(0, 40)] private int maxPassenger = 20;
        [SerializeField, Range(0, 10)] private float SearchRadius = 2f;
        [Header("Search Settings"), SerializeField] private LayerMask PassengerMask;

        private GameColorType colorType;
        protected SlowUpdate update;
        protected float DelayedUpdatedWait = 0.1f;

        public int MaxPassenger
        {
            get => maxPassenger;
            set
            {
                maxPassenger = value;
                // Example: with 20 aboard and the capacity set to 15, the count clamps to 15 and
                // OnCarrierFull fires.
                PassengerOnBoard = Mathf.Min(PassengerOnBoard, maxPassenger);
                CheckIfMaxPassengerBoarded();
            }
        }

        public GameColorType GetColorType()
        {
            return colorType;
        }

        public bool Mute { get; set; }
        public int PassengerOnBoard { get; private set; }

        public Action<Passenger> OnPassengerBoarded { get; set; }
        public Action OnCarrierFull { get; set; }


        public void CopyProperties(VehiclePassengerCarrier copyFrom)
        {
            // Only the search settings and capacity are copied, not the color, count or polling
            // state.
            maxPassenger = copyFrom.maxPassenger;
            PassengerMask = copyFrom.PassengerMask;
            SearchRadius = copyFrom.SearchRadius;
        }
        

        public virtual void Init(GameColorType colorType)
        {
            this.colorType = colorType;
            PassengerOnBoard = 0;

            // Polling starts only when a color is given, and then runs every 0.1 seconds by
            // default.
            if (colorType)
                update = SlowUpdate.Call(gameObject, DelayedUpdate, DelayedUpdatedWait);
        }

        public virtual void Deactivate()
        {
            if (update)
                update.Stop();
        }

        protected virtual void DelayedUpdate()
        {
            // Searching stops once the carrier is full.
            if (PassengerOnBoard < MaxPassenger)
            {
                SearchForPassengers();
            }
        }


        protected void SearchForPassengers()
        {
            var colliders = Physics2D.OverlapCircleAll(transform.position, SearchRadius, PassengerMask);
            foreach (var c in colliders)
            {
                Passenger p = c.GetComponent<Passenger>();
                if (p)
                {
                    // Each passenger found gets this carrier. The count changes only when
                    // PassengerBoaredOnVehicle is called.
                    p.GetOnVehicle(this);
                }
            }
        }


        public virtual void PassengerBoaredOnVehicle(Passenger passenger)
        {
            if (passenger)
            {
                // The count rises first, so the full check and the boarded listeners already see
                // the new total.
                PassengerOnBoard++;
                CheckIfMaxPassengerBoarded();
                OnPassengerBoarded?.Invoke(passenger);
            }
        }

        protected virtual void CheckIfMaxPassengerBoarded()
        {
            // The event fires on every check made at or above capacity, not just the first.
            if (PassengerOnBoard >= MaxPassenger)
            {
                OnCarrierFull?.Invoke();
            }
        }
    }
}
