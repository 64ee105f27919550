/*
 * Train version of the station spawn stopper. It waits for the train's carriages, then gives the
 * base class the last carriage's passenger carrier and this object's color type before attaching
 * the base events.
 */
using UnityEngine;
using Railways.VehicleClasses;
using Railways.PassengerSystem;

namespace Railways
{
    namespace VehicleClasses
    {
        namespace TrainSystem
        {
            public class TrainStationSpawnStopper : VehicleStationSpawnStopper
            {
                Train train;
                protected override void Awake()
                {
                    train = GetComponent<Train>();
                    train.OnCarriageAdded += ManageBlocking;
                }
                private void ManageBlocking()
                {
                    carrier = train.CarriageManager.GetLastCarriage().GetComponent<VehiclePassengerCarrier>();
                    colorType = GetComponent<GameColorType>();
                    AddEvent();
                }
            }
        }
    }
}
