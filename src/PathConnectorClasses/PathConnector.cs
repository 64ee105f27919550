/*
 * Follows a target vehicle, searches for the nearest path to snap to, and checks whether the
 * straight route to the snap point is blocked. SetTarget must be called first: it caches the
 * vehicle's color and path queue and spawns the DragablePath that draws the preview. Snapping and
 * following run in FixedUpdate until the left mouse button is released. On release, a final follow
 * and preview refresh run, OnPathConnected fires if the snap is unblocked, and the connector
 * despawns itself. OnDestroy raises OnDelete so the preview can decide whether to keep its path.
 */
using System;
using Railways.VehicleClasses;
using Railways.PathClasses;
using Helper;
using UnityEngine;

namespace Railways.PathConnectorClasses
{
    public class PathConnector : MonoBehaviour, ISpawnable
    {
        [SerializeField]
        private DragablePath dragablePathPrefab;

        [SerializeField]
        public LayerMask PathMask = 1 << 8;

        [SerializeField, Range(0, 180)]
        public float AngleLimit = 90;
        [SerializeField, Range(0, 180)]
        public float PathAngleLimit = 90;
        [SerializeField, Range(0, 10)]
        public float DistanceThreshold = 0.5f;

        [SerializeField]
        public LayerMask BlockageCheckLayer;
        [SerializeField, Range(0, 2)]
        public float PathBlockedSearchRadius = 0.5f;

        /// <summary>
        /// A value of -1 marks the queued-path time as not yet computed. UpdateQueuedPathTime fills
        /// it in once, and SetTarget resets it.
        /// </summary>
        private float _queuedPath_time = -1;

        public Vehicle TargetVehicle { get; private set; }
        public GameColorType TargetVehicleColor { get; private set; }

        private VehiclePathQueue TargetPathQueue { get; set; }

        public Path SnapedPath { get; private set; }
        public Vector3 SnapedPathHitPoint { get; private set; }
        public bool SnapedPathBlocked { get; set; }

        public Path ConnectorPath { get { return dragablePath.ConnectorPath; } }

        public Vector3 GetDirection()
        {
            return transform.right;
        }

        public SpawnType Spawning { get { return SpawnType.Runtime; } }

        public Action<PathConnector> OnPathConnected { get; set; }
        public Action OnDelete { get; set; }

        public bool PathConnectedSuccessfully { get; private set; }
        private bool FollowVehicle { get; set; }
        private bool CanSnapPath { get; set; }

        private DragablePath dragablePath { get; set; }
        private PathSearcher seacher { get; set; }

        public void SetTarget(Vehicle vehicle)
        {
            // Components are cached and a preview is spawned only for a non-null vehicle. The snap
            // state flags are reset in either case.
            if (vehicle != null)
            {
                TargetVehicle = vehicle;
                TargetVehicleColor = vehicle.GetComponent<GameColorType>();
                TargetPathQueue = vehicle.GetComponent<VehiclePathQueue>();

                dragablePath = SpawnManager.Spawn(dragablePathPrefab, Vector3.zero, Quaternion.identity, transform);
                dragablePath.Init(this);
            }

            _queuedPath_time = -1;
            PathConnectedSuccessfully = false;
            CanSnapPath = true;
        }

        private void FixedUpdate()
        {
            if (CanSnapPath)
            {
                SnapOnNearestPath();

                FollowTarget();
            }
        }

        private void FollowTarget()
        {
            CheckIfToFollowPlayer();

            FollowPosition();

            FollowRotation();
        }

        private void CheckIfToFollowPlayer()
        {
            // On a Normal path the connector sits at the vehicle's front and faces its forward
            // direction. On any other path type it sits at the end of the current path and takes
            // its heading from the last queued path.
            FollowVehicle = TargetVehicle.CurrentPath.PathType == Path.Type.Normal;
        }

        private void FollowPosition()
        {
            if (FollowVehicle)
            {
                transform.position = TargetVehicle.FrontPosition;
            }
            else
            {
                transform.position = TargetVehicle.CurrentPath.GetPathPoints().GetPointAtDistanceFromEnd(0);
            }
        }

        private void FollowRotation()
        {
            Vector2 dir;

            if (FollowVehicle)
            {
                dir = TargetVehicle.ForwardDirection;
            }
            else
            {
                UpdateQueuedPathTime();

                PathPoints points = TargetPathQueue.LastAddedPath.GetPathPoints();
                dir = points.GetDirectionAtTime(_queuedPath_time);
            }

            transform.rotation = Quaternion.Euler(0, 0, RotationHelper.CalculateAngle(-dir));
        }

        private void UpdateQueuedPathTime()
        {
            if (FollowVehicle == false)
            {
                // The time is computed once, from the connector's position at that moment, and
                // then reused on later steps until SetTarget resets it to -1.
                if (_queuedPath_time == -1)
                {
                    //Set path time;
                    PathPoints points = TargetPathQueue.LastAddedPath.GetPathPoints();
                    _queuedPath_time = points.GetTimeAtPoint(transform.position, false);
                }
            }
        }

        private void SnapOnNearestPath()
        {
            // The searcher is created lazily because it needs InputManager.Instance. Until that
            // instance exists, the whole snap step, including the blockage check, is skipped.
            if (seacher == null)
            {
                if (InputManager.Instance)
                {
                    seacher = new PathSearcher(this, InputManager.Instance);
                }
                else
                {
                    return;
                }
            }

            seacher.Search();

            SnapedPath = seacher.SnapedPath;
            SnapedPathHitPoint = seacher.HitPoint;

            CheckIfPathBlocked();
        }

        private void CheckIfPathBlocked()
        {
            // With no snapped path, SnapedPathBlocked keeps its previous value.
            if (SnapedPath)
            {
                Vector3 dir = SnapedPathHitPoint - transform.position;

                // The sweep distance is shortened by the radius so the circle's far edge ends at
                // the hit point. For example, with radius 0.5 and a hit point 3 units away, the
                // circle travels 2.5 units.
                var hit = Physics2D.CircleCast(transform.position, PathBlockedSearchRadius, dir.normalized, dir.magnitude - PathBlockedSearchRadius, BlockageCheckLayer);

                if (hit.collider != null)
                {
                    SnapedPathBlocked = true;
                }
                else
                {
                    SnapedPathBlocked = false;
                }
            }
        }

        private void Update()
        {
            ManageInput();
        }

        private void ManageInput()
        {
            if (Input.GetMouseButtonUp(0))
            {
                MouseButtonUp();
            }
        }

        private void MouseButtonUp()
        {
            // Snapping stops first so FixedUpdate no longer moves the connector. A last follow and
            // preview refresh then bring the state up to date before the result is judged.
            CanSnapPath = false;
            FollowTarget();
            dragablePath.ForceUpdate();

            if (SnapedPath != null && SnapedPathBlocked == false)
            {
                // The event fires before PathConnectedSuccessfully is set, so handlers still see
                // it as false.
                OnPathConnected?.Invoke(this);
                PathConnectedSuccessfully = true;
            }

            SpawnManager.Despawn(this, 0f);
        }

        private void OnDestroy()
        {
            OnDelete?.Invoke();
        }
    }
}
