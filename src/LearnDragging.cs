/*
 * Tutorial step that teaches dragging. It enables the vehicle's path-connector handler and plays
 * the drag-up hint, then finishes when a connector spawned by that handler reports its path
 * connected. Finish stops the hint and detaches the spawn handler before the base Finish runs.
 */
using UnityEngine;
using Railways.VehicleClasses;

namespace Railways
{
    namespace TutorialSystem
    {

        class LearnDragging : TutorailState
        {
            VehiclePathConnectorHandler vehicleDrager;

            #region TutorialState
            public override void Begin(TutorialManager manager)
            {
                base.Begin(manager);
                Manager.UI.ShowNext();
                Manager.Effects.PlayDragUpAnimation(Manager.Vehicle);
                vehicleDrager = Manager.Vehicle.GetComponent<VehiclePathConnectorHandler>();
                // Dragging is switched on here through the component's enabled flag, whereas the
                // stop steps use its Active flag.
                vehicleDrager.enabled = true;
                AddDragEvent();
            }
            #endregion
            #region EventHandling

            private void AddDragEvent()
            {
                if (vehicleDrager)
                    vehicleDrager.OnPathConnectorSpawn += AddPathFormedEvent;
            }

            private void RemoveDragEvent()
            {
                if (vehicleDrager)
                    vehicleDrager.OnPathConnectorSpawn -= AddPathFormedEvent;
            }
            private void AddPathFormedEvent(PathConnectorClasses.PathConnector connector)
            {
                // Each newly spawned connector gets its own handler, so whichever connector
                // connects first ends the step.
                connector.OnPathConnected += (p) =>
                {
                    Finish();
                };
            }


            #endregion
            #region Finish
            public override void Finish()
            {
                Manager.Effects.StopDragUpAnimation();
                RemoveDragEvent();
                base.Finish();
            }
            #endregion
        }
    }
}
