/*
 * Drives a train's smoke particles. White smoke plays while the train moves and stops half a
 * second after it stops, and a hit switches to black smoke. Each normal path the front carriage
 * completes briefly restarts the white smoke. A WaitForClass component added at Start holds the
 * delayed stop.
 */
using UnityEngine;
using Railways.VehicleClasses;
using Railways.PathClasses;
using Helper;
using Railways.VehicleClasses.TrainSystem;

namespace Railways
{
    namespace VehicleClasses
    {
        namespace TrainSystem
        {
            public class TrainSmokeEffect : MonoBehaviour
            {
                [SerializeField]
                ParticleSystem WhiteSmoke;
                [SerializeField]
                ParticleSystem BlackSmoke;
                Train train;
                /// <summary>
                /// Delay in seconds before white smoke stops after movement is toggled off.
                /// </summary>
                static float TimeForTrainToStop = 0.5f;
                Helper.WaitForClass waitAndStopSmoke;

                private void Start()
                {
                    train = transform.GetComponentInParent<Train>();
                    waitAndStopSmoke = gameObject.AddComponent<Helper.WaitForClass>();
                    waitAndStopSmoke.Wait = new Helper.WaitForClass.TimedWait(TimeForTrainToStop, StopSmoke);
                    if (train)
                    {
                        train.OnToggleMovement += ToggleMovement;
                        train.OnVehicleDead += OnHit;

                        train.FrontCarriage.OnNormalPathCompleted+=()=>
                        {
                            WhiteSmoke.Stop();
                            // The 0.1 second gap restarts the particles, and the check skips the
                            // restart if the system was destroyed in the meantime.
                            CoroutinedFunctions.WaitFor(0.1f,()=>{

                                if(WhiteSmoke)
                                WhiteSmoke.Play();
                            });
                        };
                    }
                }
                private void ToggleMovement()
                {
                    // Once black smoke is playing after a hit, toggling movement on never brings
                    // white smoke back.
                    if (train.IsMoving && BlackSmoke.isPlaying==false)
                    {
                        // Resetting cancels a pending stop, so a quick stop and restart keeps the
                        // smoke going.
                        waitAndStopSmoke.Reset();
                        WhiteSmoke.Play();
                    }

                    else
                        waitAndStopSmoke.Begin();
                }
                private void StopSmoke()
                {
                    WhiteSmoke.Stop();
                }
                void OnHit()
                {
                    WhiteSmoke.Stop();
                    BlackSmoke.Play();
                }
            }
        }
    }
}
