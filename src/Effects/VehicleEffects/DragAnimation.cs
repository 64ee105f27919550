/*
 * Spawns a drag animator at the vehicle's UI spawn point. It plays Hold when a path connector is
 * spawned and Release when that connector is deleted or the vehicle dies. It plays Success when
 * the connector connects a path. animationPlaying keeps Hold and Release paired, so repeated
 * events don't replay either one.
 */
using Railways.PathConnectorClasses;
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    internal class DragAnimation
    {
        static int Hold = Animator.StringToHash("Hold");
        static int Release = Animator.StringToHash("Release");
        static int Success = Animator.StringToHash("Success");

        private VehicleUIAnimation vehicleUI;
        private Animator dragObject;
        /// <summary>
        /// True from Hold until Release; Success does not change it.
        /// </summary>
        private bool animationPlaying;

        public DragAnimation(VehicleUIAnimation vehicleUI)
        {
            this.vehicleUI = vehicleUI;
            CreateDragObject();

            var connectorHandler = vehicleUI.GetComponent<VehiclePathConnectorHandler>();
            if (connectorHandler)
                connectorHandler.OnPathConnectorSpawn += OnNewConnector;

            var vehicle = vehicleUI.GetComponent<Vehicle>();
            if (vehicle)
                vehicle.OnVehicleDead += OnVehicleDead;
        }

        private void CreateDragObject()
        {
            Animator obj = SpawnManager.Spawn(vehicleUI.DragAnimatorPrefab, vehicleUI.UISpawnPosition);
            obj.transform.localPosition = Vector3.zero;
            dragObject = obj;
        }

        private void OnNewConnector(PathConnector connector)
        {
            DragHold();
            // Each new connector gets its own handlers, so a connector's events keep reaching this
            // object as long as it raises them.
            connector.OnDelete += DragReleased;
            connector.OnPathConnected += (path) => DragSuccessful();
        }

        private void DragHold()
        {
            if (animationPlaying) return;
            dragObject.Play(Hold);
            animationPlaying = true;
        }
        private void DragReleased()
        {
            if (!animationPlaying) return;
            dragObject.Play(Release);
            animationPlaying = false;
        }
        private void DragSuccessful()
        {
            dragObject.Play(Success);
        }

        public void Update()
        {

        }

        private void OnVehicleDead()
        {
            // Death is treated as a release, and does nothing when no hold is playing.
            DragReleased();
        }
    }
}
