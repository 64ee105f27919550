/*
 * Plays sounds for a train's boarding progress. A carriage-full clip plays when any carriage
 * except the last fills. When the manager reports all carriages full, a train-full clip plays and
 * every carriage's CarriageFill flashes. It wires up immediately, or, if the carriage manager does
 * not exist yet, when the train reports carriages added.
 */
using UnityEngine;
using Railways.Effects.VehicleEffects;
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;

namespace Railways
{
    namespace VehicleClasses
    {
        namespace TrainSystem
        {

            public class TrainCarriagesFullEffect : MonoBehaviour
            {
                [SerializeField]
                AudioClip carriageFullSFX;
                [SerializeField]
                AudioClip trainFullSFX;

                Train train;
                private void Start()
                {
                    train = GetComponent<Train>();
                    // Start may run before or after the train creates its carriage manager; both
                    // orders end in CarriagesAdded.
                    if (train.CarriageManager == null)
                        train.OnCarriageAdded += CarriagesAdded;
                    else
                        CarriagesAdded();

                }
         
                private void CarriagesAdded()
                {
                    // The last carriage is skipped because its filling raises OnAllCarriagesFull,
                    // which plays the train-full clip instead.
                    for (int i = 0; i < train.CarriageManager.CarraiageCount - 1; i++)
                    {
                        TrainCarriage carriage = train.CarriageManager.GetCarriage(i);
                        carriage.OnCarriageFull += OnCarriageFull;
                    }

                    train.CarriageManager.OnAllCarriagesFull += OnTrainFull;
                }
                private void OnCarriageFull(TrainCarriage carriage)
                {
                    if (carriageFullSFX)
                        SoundManager.PlaySound(carriageFullSFX, 1f);
                }
                void OnTrainFull()
                {
                    if (trainFullSFX)
                        SoundManager.PlaySound(trainFullSFX, 1f);

                    for (int i = 0; i < train.CarriageManager.CarraiageCount; i++)
                    {
                        // Carriages without a CarriageFill child are skipped.
                        CarriageFill carriageFill = train.CarriageManager.
                            GetCarriage(i).GetComponentInChildren<CarriageFill>();

                        if (carriageFill)
                            carriageFill.CarriageFullFlash();
                    }
                }
            }
        }
    }
}
