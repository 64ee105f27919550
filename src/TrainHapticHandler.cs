/*
 * Adds train vibration on top of the base vehicle haptics. A light pulse fires when a carriage
 * other than the last fills, and a heavy pulse fires when the carriage manager reports all
 * carriages full.
 */
using UnityEngine;

namespace Railways
{
    namespace VehicleClasses
    {
        namespace TrainSystem
        {
            public class TrainHapticHandler : VehicleHapticHandler
            {
                Train train;
                protected override void AddEvents()
                {
                    base.AddEvents();
                    if (vehicle)
                    {
                        // The base vehicle is cast to Train to reach its carriage manager.
                        train = (Train)vehicle;
                        AddCarriageEvents();
                    }
                }


                private void AddCarriageEvents()
                {
                    // If the carriages are not built yet, the method subscribes itself and runs
                    // again from OnCarriageAdded.
                    if (train.CarriageManager == null)
                        train.OnCarriageAdded += AddCarriageEvents;
                    else
                    {
                        AddEvent_CarriageFull();
                        train.CarriageManager.OnAllCarriagesFull += OnTrainFull;
                    }
                }

                private void AddEvent_CarriageFull()
                {
                    // Stops one short of the count, so the last carriage gives only the heavy
                    // pulse through OnAllCarriagesFull.
                    for (int i = 0; i < train.CarriageManager.CarraiageCount - 1; i++)
                    {
                        TrainCarriage carriage = train.CarriageManager.GetCarriage(i);
                        carriage.OnCarriageFull += OnCarriageFull;
                    }
                }

                private void OnCarriageFull(TrainCarriage carriage)
                {
                    VibrationManager.VibrateLight();
                }

                private void OnTrainFull()
                {
                    VibrationManager.VibrateHeavy();
                }
            }
        }
    }
}
