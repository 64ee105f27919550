/*
 * Runs the tutorial as a fixed sequence of states. Every state's Awake runs in Awake, and the
 * first state begins once the spawner produces the vehicle. Each finished state leads to the next
 * after a half-second pause with vehicle input off. Update and FixedUpdate forward to the current
 * state only after a vehicle has spawned. Finishing the last state advances nothing, and the skip
 * button loads the next level.
 */
using UnityEngine;
using Railways.VehicleClasses;
using Railways.PassengerSystem;

namespace Railways
{
    namespace TutorialSystem
    {
        public class TutorialManager : MonoBehaviour
        {
            [HideInInspector]
            public Vehicle Vehicle;
            VehicleInputHandler vehicleInputHandler;
            //UI
            public TutorialUI UI;
            //Effects
            public TutorialVehicleEffects Effects;
            //StateManagement
            readonly TutorailState[] StateOrder = new TutorailState[]
            {
            new LearnStoping(),
            new LearnStopTimer(),
            new LearnDragging(),
            new LearnPassengerSystem(),
            new FinishTutorial()
            };
            /// <summary>
            /// Stays -1 until a vehicle spawns, and indexing StateOrder with -1 throws.
            /// StateOrder's array order is the order the steps run in.
            /// </summary>
            public int CurrentStateIndex { get; private set; } = -1;
            public TutorailState CurrentState { get { return StateOrder[CurrentStateIndex]; } }

            //Spawners
            [SerializeField]
            [Header("Spawners")]
            public TrainSpawner VehicleSpawner;
            public StationSpawner NormalStationSpawner;
            public TutorialStationSpawner TutorialStationSpawner;
            #region Init
            private void Awake()
            {
                VehicleSpawner.OnSpawn += VehicleSpawned;
                CallAwakeForEachState();
            }
            private void Start()
            {
                if (UI)
                    UI.OnSkipButtonDown += Skip;
                // Marked as played as soon as the tutorial scene starts, not when it is completed.
                SaveSystem.TimedModeLevelSave.HasPlayedTutorial = true;
            }
            private void VehicleSpawned(Vehicle v)
            {
                this.Vehicle = v;
                vehicleInputHandler = v.GetComponent<VehicleInputHandler>();
                // Each spawn sets the sequence back to the first state and starts it.
                CurrentStateIndex = 0;
                StartCurrentState();
            }

            private void Skip()
            {
                LevelTransition.LoadNextLevel();
            }
            #endregion

            private void Update()
            {
                //Updating current state
                if (CurrentStateIndex != -1)
                    CurrentState.Update();
            }
            private void FixedUpdate()
            {
                //Updating current state
                if (CurrentStateIndex != -1)
                    CurrentState.FixedUpdate();
            }

            #region State Functions
            /// <summary>
            /// Calls the Awake function of every state. 
            /// This function should hold the code that any state is going to call only at first time.
            /// </summary>
            private void CallAwakeForEachState()
            {
                for (int i = 0; i < StateOrder.Length; i++)
                {
                    StateOrder[i].Awake(this);
                }
            }
            private void StartCurrentState()
            {
                // Subscribing before Begin means a state that finishes during Begin is still
                // heard.
                CurrentState.OnStateFinish += CurrentStateFinished;
                CurrentState.Begin(this);
            }


            private void CurrentStateFinished()
            {
                if (CurrentStateIndex < StateOrder.Length - 1)
                    CreateDelayAfterStateCompleted();
            }
            private void CreateDelayAfterStateCompleted()
            {
                // Vehicle input is switched off for the 0.5 second gap and switched back on just
                // before the next state begins.
                vehicleInputHandler.Active = false;
                Helper.CoroutinedFunctions.WaitFor(0.5f, () =>
                {
                    vehicleInputHandler.Active = true;
                    NextState();
                });
            }

            private void NextState()
            {
                // Repeats the bound check from CurrentStateFinished, so the index never goes past
                // the last state.
                if (CurrentStateIndex < StateOrder.Length - 1)
                {
                    CurrentStateIndex++;
                    StartCurrentState();
                }
            }


            #endregion
        }
    }
}
