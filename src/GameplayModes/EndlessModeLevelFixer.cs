/*
 * Converts a level to endless play when MakeChangesToLevel is called. It sets the spawner to
 * infinity mode, switches off the timed progress and timer components, and toggles two configured
 * sets of scene objects. From then on it follows each spawned train and registers it with the
 * endless manager. Once the train's carriage manager exists, it swaps the passenger carrier of
 * every newly added carriage for an InfiniteVehiclePassengerCarrier. Trains spawned before that
 * call are not hooked.
 */
using Railways.PassengerSystem;
using Railways.VehicleClasses.TrainSystem;
using UnityEngine;

namespace Railways.GameplayModes
{
    public class EndlessModeLevelFixer : MonoBehaviour
    {
        [SerializeField]
        private TimedModeProgressManager progressManager;

        [SerializeField]
        private TimedModeLevelTimer timerManager;

        [SerializeField]
        private TrainSpawner spawner;

        [SerializeField]
        private GameObject[] DisableList;

        [SerializeField]
        private GameObject[] ActivateList;

        public void MakeChangesToLevel()
        {
            spawner.OnInfinityMode = true;
            spawner.OnSpawn += OnTrainSpawn;

            // Turnoff time manager.
            progressManager.TurnOff();
            timerManager.TurnOff();
            for (int i = 0; i < DisableList.Length; i++)
                DisableList[i].gameObject.SetActive(false);

            for (int i = 0; i < ActivateList.Length; i++)
                ActivateList[i].gameObject.SetActive(true);
        }


        /// <summary>
        /// A train can spawn before its carriage manager exists. In that case the carriage hook is
        /// deferred to OnCarriageManagerInitialized, so carriages added later are still caught.
        /// </summary>
        private void OnTrainSpawn(VehicleClasses.Vehicle vehicle)
        {
            // EndlessModeLevelManager: Speedup, total passenger count, etc...
            EndlessModeLevelManager.Instance.AddVehicle(vehicle);

            // The vehicle is expected to be a Train; the as-cast yields null for any other type.
            Train train = vehicle as Train;
            if (train.CarriageManager == null)
            {
                train.OnCarriageManagerInitialized += () =>
                {
                    AddOnTrainCarriageSpawn(train.CarriageManager);
                };
            }
            else
            {
                AddOnTrainCarriageSpawn(train.CarriageManager);
            }
        }

        private void AddOnTrainCarriageSpawn(TrainCarriageManager manager)
        {
            manager.OnTrainCarriageAdded += ReplacePassengerCarrier;
        }

        /// <summary>
        /// Only carriages that already have a carrier are converted. The old carrier gets
        /// MaxPassenger 0 and then has its properties copied. Only the first carriage (index 0)
        /// takes passenger entries, and the carriage reference is repointed so later code reaches
        /// the infinite carrier.
        /// </summary>
        private void ReplacePassengerCarrier(VehicleClasses.TrainSystem.TrainCarriage carriage)
        {
            if (carriage.carrier)
            {
                // Make it disable.
                carriage.carrier.MaxPassenger = 0;
                InfiniteVehiclePassengerCarrier infiniteCarrier = carriage.gameObject.AddComponent<InfiniteVehiclePassengerCarrier>();
                infiniteCarrier.SetPassengerEntry(carriage.CarriageIndex == 0);
                infiniteCarrier.CopyProperties(carriage.carrier);
                Destroy(carriage.carrier);
                carriage.carrier = infiniteCarrier;
            }
        }
    }
}
