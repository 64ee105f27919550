/*
 * Singleton that drives endless mode. Awake stays active unless the mode is Timed and forceEnable
 * is off; it then applies the level changes and reads speed tuning from remote config. Vehicles
 * are collected through AddVehicle. Each PassengerBoarded call raises the score, notifies
 * listeners and may raise the speed and acceleration of every tracked vehicle. Vehicles added
 * after the first boost receive the current boosted values at once.
 */
using Helper;
using Railways.SDK.RemoteConfig;
using Railways.VehicleClasses;
using System.Collections.Generic;
using UnityEngine;

namespace Railways.GameplayModes
{
    public class EndlessModeLevelManager : Singleton<EndlessModeLevelManager>
    {
        [SerializeField]
        EndlessModeLevelFixer levelFixer;

        [SerializeField]
        bool forceEnable = false;

        [Header("Speed Increase Settings")]
        [SerializeField]
        float maxSpeed = 6;
        [SerializeField]
        float passengersToMaxSpeed = 200;
        [SerializeField]
        int increaseSpeedPerPassengerCount = 5;
        float speedIncreaseAmount = 0.1f;

        /// <summary>
        /// -1 means no base speed has been captured yet; AddVehicle and ManageVehicleSpeed both
        /// test for it.
        /// </summary>
        float currentSpeed = -1;
        float currentAcceleration = -1;

        public bool Active { get; private set; } = false;

        List<Vehicle> vehicleList;

        public int Score { get; private set; } = 0;

        public System.Action<int> OnPassengerCountIncreased { get; set; }

        protected override void Awake()
        {
            // Returning before Active is set leaves PassengerBoarded a no-op.
            if (GameModeManager.CurrentGameMode == GameMode.Timed && !forceEnable)
            {
                gameObject.SetActive(false);
                return;
            }

            base.Awake();
            Active = true;
            levelFixer.MakeChangesToLevel();

            // Remote config values replace the serialized defaults above.
            maxSpeed = (float)RemoteConfigData.Endless_MaxSpeed.Value;
            passengersToMaxSpeed = (float)RemoteConfigData.Endless_Passenger_To_MaxSpeed.Value;
            increaseSpeedPerPassengerCount = (int)RemoteConfigData.Endless_Passenger_To_IncreaseSpeed.Value;
        }

        public void AddVehicle(Vehicle vehicle)
        {
            if (vehicleList == null)
            {
                vehicleList = new List<Vehicle>(8);
            }

            vehicleList.Add(vehicle);

            if (currentSpeed != -1)
            {
                SetVehicleSpeed(vehicle);
            }
        }

        public void PassengerBoarded()
        {
            if (!Active) return;

            Score++;

            OnPassengerCountIncreased?.Invoke(Score);

            ManageVehicleSpeed();
        }

        /// <summary>
        /// Speed changes only on every increaseSpeedPerPassengerCount-th passenger. The first such
        /// step takes the base speed and acceleration from the first listed vehicle and sizes each
        /// step so maxSpeed is reached after passengersToMaxSpeed passengers. For example, base 2,
        /// max 6, 200 passengers and a step every 5 give (6-2)/200*5 = 0.1 per step. Acceleration
        /// gets the same increment. The guard stops steps only once speed exceeds maxSpeed.
        /// </summary>
        private void ManageVehicleSpeed()
        {
            if (currentSpeed > maxSpeed) return;

            if (Score % increaseSpeedPerPassengerCount == 0)
            {
                if (currentSpeed == -1f && vehicleList.Count > 0)
                {
                    currentSpeed = vehicleList[0].MaxSpeed;
                    currentAcceleration = vehicleList[0].MaxAcceralation;

                    speedIncreaseAmount = (maxSpeed - currentSpeed) / passengersToMaxSpeed * increaseSpeedPerPassengerCount;
                }

                currentSpeed += speedIncreaseAmount;
                currentAcceleration += speedIncreaseAmount;

                UpdateAllVehiclesSpeed();
            }
        }

        private void UpdateAllVehiclesSpeed()
        {
            for (int i = 0; i < vehicleList.Count; i++)
            {
                SetVehicleSpeed(vehicleList[i]);
            }
        }

        private void SetVehicleSpeed(Vehicle vehicle)
        {
            vehicle.UpdateSpeed(currentSpeed);
            vehicle.UpdateAcceleration(currentAcceleration);
        }
    }
}
