/*
 * Lets the player draw a new connector path from a vehicle and feeds the result into its path
 * queue. A drag spawns a PathConnector at the vehicle, replacing any previous one. When it
 * connects, the connector path and the snapped target path are queued, and the vehicle is started
 * if it was stopped. Connector paths are faded and despawned when they are completed or deleted
 * from the queue. The live connector is removed when the vehicle reaches an end point or when the
 * level ends, after which creation is switched off.
 */
using Railways.Effects;
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using System;
using UnityEngine;


namespace Railways.VehicleClasses
{
    public class VehiclePathConnectorHandler : MonoBehaviour 
    {
        /// <summary>
        /// This is a squared distance, so the real threshold is about 0.316 units.
        /// </summary>
        private const float MIN_SQRDISTANCE = 0.1f;

        public bool Active { get; set; } = true;

        public Action<PathConnector> OnPathConnectorSpawn { get; set; }

        private Vehicle vehicle;
        private VehiclePathQueue pathQueue;
        private PathConnector lastPathConnector;


        private void Start() 
        {
            vehicle = GetComponent<Vehicle>();
            pathQueue = GetComponent<VehiclePathQueue>();

            VehicleInputHandler inputHandler = GetComponent<VehicleInputHandler>();
            VehicleReachedEndPoint reachedEndPoint = GetComponent<VehicleReachedEndPoint>();

            if (LevelManager.Instance) 
            {
                LevelManager.Instance.OnLevelOver += (LevelResult r) => { DisablePathCreation(); };
            }

            if (inputHandler) 
            {
                inputHandler.OnDrag += CreatePathConnector;
            }

            if (pathQueue) 
            {
                pathQueue.OnPathCompleted += DeleteConnectorPath;
                pathQueue.OnPathDeleted += DeleteConnectorPath;
            }

            if (reachedEndPoint) 
            {
                reachedEndPoint.OnReachedEndPoint += DeleteLastPathConnector;
            }

            // Each missing component is reported, while the ones that were found are still hooked
            // up above.
            ShowError.ShowComponentNotFoundError<Vehicle, VehiclePathConnectorHandler>(vehicle, this);
            ShowError.ShowComponentNotFoundError<VehicleInputHandler, VehiclePathConnectorHandler>(inputHandler, this);
            ShowError.ShowComponentNotFoundError<VehiclePathQueue, VehiclePathConnectorHandler>(pathQueue, this);
            ShowError.ShowComponentNotFoundError<VehicleReachedEndPoint, VehiclePathConnectorHandler>(reachedEndPoint, this);
        }


        private void DisablePathCreation() 
        {
            Active = false;
            DeleteLastPathConnector();
        }

        public void CreatePathConnector() 
        {
            if (!Active) return;

            // Only one connector per vehicle is kept at a time.
            DeleteLastPathConnector();
            
            lastPathConnector = SpawnManager.Spawn(BasicSpawner.PathConnectorPrefab, vehicle.Position, Quaternion.identity);
            lastPathConnector.SetTarget(vehicle);
            lastPathConnector.OnPathConnected += AddPathToPathQueue;

            OnPathConnectorSpawn?.Invoke(lastPathConnector);
        }

        private void DeleteLastPathConnector() 
        {
            if (lastPathConnector != null) 
            {
                SpawnManager.Despawn(lastPathConnector, 0f);
            }
        }

        private void DeleteConnectorPath(Path path) 
        {
            if (path.PathType == Path.Type.Connector) 
            {
                PathSpriteCreator pathSprite = path.GetComponent<PathSpriteCreator>();
                
                // The despawn waits for the fade duration so the sprite can finish fading; with no
                // sprite, the path goes at once.
                float delay = pathSprite ? pathSprite.GetFadeDuration() : 0;
                FadeOutPathSprite(pathSprite);

                HideDragMarker(path);

                SpawnManager.Despawn(path, delay);
            }
        }

        private void FadeOutPathSprite(PathSpriteCreator pathSprite) 
        {
            if (pathSprite) 
            {
                pathSprite.FadeOut();
            }
        }

        private void HideDragMarker(Path path) 
        {
            DragMarker dragMarker = path.GetComponentInChildren<DragMarker>();

            if (dragMarker) 
            {
                dragMarker.Hide();
            }
        }

        private void AddPathToPathQueue(PathConnector pathConnector) 
        {
            if (pathConnector == null) return;
            // Both the snapped path and the connector path are needed; a connection lacking
            // either, or a missing queue, is ignored.
            if (pathConnector.SnapedPath == null || pathConnector.ConnectorPath == null || pathQueue == null) return;

            // If the connector's position and the end of its path are too close, the connector
            // path is dropped and the queue is cleared, so the vehicle goes straight onto the
            // snapped path.
            if (CheckConnectorPathDistance(pathConnector)) 
            {
                // Adding a connector path clears the queue first, which drops any route planned
                // before.
                pathQueue.Add(pathConnector.ConnectorPath);
            }
            else 
            {
                PathConnectedTooClose(pathConnector);
            }

            // The snapped path is queued after the connector, so the vehicle rides the connector
            // first.
            pathQueue.Add(pathConnector.SnapedPath);

            MoveVehicleWhenPathConnected();
        }

        private bool CheckConnectorPathDistance(PathConnector pathConnector) 
        {
            // Compares the connector object's position with the connector path's point at time 1.
            float sqrDistance = (pathConnector.transform.position - pathConnector.ConnectorPath.GetPathPoints().GetPointAtTime(1)).sqrMagnitude;
            return sqrDistance > MIN_SQRDISTANCE;
        }

        private void PathConnectedTooClose(PathConnector pathConnector) 
        {
            pathQueue.ResetQueue();
            SpawnManager.Despawn(pathConnector.ConnectorPath, 0f);
        }

        private void MoveVehicleWhenPathConnected() 
        {
            if (!vehicle.IsMoving) 
            {
                vehicle.StartMoving();
            }
        }
    }
}
