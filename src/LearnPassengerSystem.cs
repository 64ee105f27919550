/*
 * Tutorial step for picking up passengers. Carriers are capped at five passengers, the first
 * completed path spawns a tutorial station, and the step finishes when that station reports empty.
 * A count of added paths decides whether the drag-down hint is shown when the first path
 * completes, and it hides the hint once more than one path has been added. Awake runs for every
 * state when the manager starts, so the normal station spawner is off before any step begins.
 */
using UnityEngine;
using Railways.VehicleClasses;
using Railways.PassengerSystem;

namespace Railways
{
    namespace TutorialSystem
    {
        class LearnPassengerSystem : TutorailState
        {
            Station station;
            VehiclePassengerCarrier[] passengerCarriers;
            VehiclePathQueue pathQueue;
            /// <summary>
            /// Counts paths added since Begin, which resets it, so the hint logic sees only paths
            /// drawn during this step.
            /// </summary>
            int pathCreatedCount;

            #region TutorialState
            public override void Awake(TutorialManager manager)
            {
                // base.Awake stores the manager, so the check on the parameter and the use of
                // Manager below refer to the same object.
                base.Awake(manager);
                //Disable Normal Station Spawner
                if (manager.NormalStationSpawner)
                    Manager.NormalStationSpawner.gameObject.SetActive(false);
            }
            public override void Begin(TutorialManager manager)
            {
                base.Begin(manager);
                Manager.UI.ShowNext();
                pathCreatedCount = 0;
                GetRequiredComponents();
                ChangeMaxPassengers();
                AddFirstPathCompletedEvent();
                AddPathCreatedEvent();
            }
            #endregion

            private void GetRequiredComponents()
            {
                passengerCarriers = Manager.Vehicle.GetComponentsInChildren<VehiclePassengerCarrier>();
                pathQueue = Manager.Vehicle.GetComponent<VehiclePathQueue>();
            }

            private void ChangeMaxPassengers()
            {
                for (int i = 0; i < passengerCarriers.Length; i++)
                {
                    passengerCarriers[i].MaxPassenger = 5;
                }
            }
            #region PassengerSystem
            private void FirstPathCompleted(PathClasses.Path p)
            {
                SpawnStation();
                // Example: if one path has been added by the time the first path completes, the
                // count is 1, below 2, so the hint is shown. The next added path raises the count
                // to 2 and PathCreated hides the hint.
                if (pathCreatedCount < 2)
                    ShowDragAnimation();

                // Detaching here means only the first completed path is handled, so only one
                // station is spawned.
                RemoveFirstPathCompletedEvent();
            }
            private void AddFirstPathCompletedEvent()
            {
                if (pathQueue)
                    pathQueue.OnPathCompleted += FirstPathCompleted;
            }
            private void RemoveFirstPathCompletedEvent()
            {
                if (pathQueue)
                    pathQueue.OnPathCompleted -= FirstPathCompleted;
            }

            private void PathCreated(PathClasses.Path path)
            {
                pathCreatedCount++;
                if (pathCreatedCount > 1)
                    HideDragAnimation();
            }
            private void AddPathCreatedEvent()
            {
                if (pathQueue)
                    pathQueue.OnPathAdded += PathCreated;
            }
            private void RemovePathCreatedEvent()
            {
                if (pathQueue)
                    pathQueue.OnPathAdded -= PathCreated;
            }

            private void SpawnStation()
            {
                station = Manager.TutorialStationSpawner.SpawnStationOnPath();
                AddStationEmptyEvent(station);
            }

            private void AddStationEmptyEvent(Station station)
            {
                this.station = station;
                // The station emptying is what ends this step, through Finish.
                station.OnStationEmpty += Finish;
            }
            private void RemoveStationEmptyEvent()
            {
                station.OnStationEmpty -= Finish;
            }

            #endregion
            #region TutorialUI
            private void ShowDragAnimation()
            {
                Manager.Effects.PlayDragDownAnimation(Manager.Vehicle);
            }

            private void HideDragAnimation()
            {
                Manager.Effects.StopDragDownAnimation();
            }


            #endregion

            #region Finish
            public override void Finish()
            {
                // Both remaining handlers are detached before the base Finish, so none is still
                // attached when the manager advances. The first-path handler was already removed
                // when it ran.
                RemoveStationEmptyEvent();
                RemovePathCreatedEvent();
                base.Finish();
            }
            #endregion
        }

    }
}
