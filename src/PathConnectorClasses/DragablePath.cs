/*
 * Builds and refreshes the on-screen preview of a connection being dragged from a PathConnector.
 * Init hooks the connector's events, spawns a ConnectorPath that carries a DragMarker, and passes
 * the connector and path to the serialized DragablePathUpdate and DragablePathLineDrawer helpers.
 * On each physics step, or when ForceUpdate is called, the curve is recalculated, the resulting
 * draw list is drawn, and the marker is moved, in that order. A successful connection makes the
 * path detailed and gives it a sprite. A delete without a valid, unblocked snap despawns the
 * spawned path.
 */
using UnityEngine;
using Railways.PathClasses;
using Railways.Effects;

namespace Railways.PathConnectorClasses
{
    internal class DragablePath : MonoBehaviour, ISpawnable
    {
        [SerializeField]
        private DragMarker DragMarkerPrefab;
        [SerializeField]
        private ConnectorPath ConnectorPathPrefab;
        [SerializeField]
        private DragablePathUpdate pathUpdate;
        [SerializeField]
        private DragablePathLineDrawer lineDrawer;

        private PathConnector connector;
        private ConnectorPath connectorPath;
        private DragMarker dragMarker;

        public Path ConnectorPath { get { return connectorPath?.Path; } }
        public SpawnType Spawning { get { return SpawnType.Pooled; } }

        public void Init(PathConnector connector)
        {
            // Returns early and leaves the component unwired when the connector or the path prefab
            // is missing.
            if (!connector || !ConnectorPathPrefab)
            {
                return;
            }

            this.connector = connector;

            // Events are hooked first. Spawning has to come before InitialiseRequiredClasses
            // because both helpers receive the spawned connectorPath.
            AddConnectorEvents();

            SpawnRequiredObjects();

            InitialiseRequiredClasses();
        }

        private void AddConnectorEvents()
        {
            connector.OnPathConnected += MakeConnectorPathDetailed;
            connector.OnPathConnected += CreatePathSprite;
            connector.OnDelete += DeleteConnectorPathOnNoConnect;
        }

        private void MakeConnectorPathDetailed(PathConnector c)
        {
            pathUpdate.SetConnectorPathDetailsToDefault();
        }

        private void CreatePathSprite(PathConnector c)
        {
            connectorPath.CreatePathSprite();
        }

        private void DeleteConnectorPathOnNoConnect()
        {
            // The path is kept only when a path was snapped, the connection succeeded and the snap
            // was not blocked. If any of the three fails, the path is despawned with zero delay.
            if (connector.SnapedPath == null || connector.PathConnectedSuccessfully == false || connector.SnapedPathBlocked)
            {
                SpawnManager.Despawn(connectorPath, 0f);
            }
        }

        private void SpawnRequiredObjects()
        {
            connectorPath = SpawnManager.Spawn(ConnectorPathPrefab, Vector3.zero);
            dragMarker = GetDragMarker();
            dragMarker.Hide();
        }

        private DragMarker GetDragMarker()
        {
            // A marker that already sits under the spawned path is reused. A new one is spawned as
            // the path's child only when none is found.
            var drag = connectorPath.GetComponentInChildren<DragMarker>();

            if (drag == null)
            {
                drag = SpawnManager.Spawn(DragMarkerPrefab, connectorPath.transform);
            }

            return drag;
        }

        private void InitialiseRequiredClasses()
        {
            lineDrawer.Init(this, connector);

            pathUpdate.Init(connector, connectorPath);
        }

        private void FixedUpdate()
        {
            DelayedUpdate();
        }

        private void DelayedUpdate()
        {
            // The draw list is rebuilt before it is drawn, so the line always shows data from the
            // same step rather than from the previous one.
            UpdateLine();
            DrawLine();
            SetDragMarkerPosition();
        }

        /// <summary>
        /// Lets the connector run one refresh outside FixedUpdate, as it does on mouse release
        /// right before despawning itself.
        /// </summary>
        public void ForceUpdate()
        {
            DelayedUpdate();
        }

        private void UpdateLine()
        {
            pathUpdate.UpdateLine();
        }

        private void DrawLine()
        {
            lineDrawer.DrawPath(pathUpdate.DrawList);
        }

        private void SetDragMarkerPosition()
        {
            dragMarker.FollowConnector(connector, connectorPath);
        }
    }
}
