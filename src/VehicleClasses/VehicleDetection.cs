/*
 * Probes points ahead of the vehicle along its path each physics step and reports when another
 * vehicle appears or leaves. The current path index is turned into a distance, offset by the
 * direction, optionally wrapped on looping paths, and sampled with circle overlaps. Events fire
 * only when the detected state changes.
 */
using UnityEngine;
using System;

namespace Railways.VehicleClasses
{
    public class VehicleDetection : MonoBehaviour
    {
        [SerializeField] private float searchDistance = 1f;
        [SerializeField] private float searchRadius = 1f;
        /// <summary>
        /// The number of evenly spaced probe points between the vehicle and searchDistance.
        /// </summary>
        [SerializeField, Range(1, 10)] private int searchDivision = 2;
        [SerializeField] private bool loopedSearch = true;

        [SerializeField] private LayerMask vehicleMask;

        public bool Active { get; private set; } = true;
        public bool AnyVehicleDetected { get; private set; }

        public Action<VehicleDetection> OnVehicleDetected { get; set; }
        public Action<VehicleDetection> OnVehicleGone { get; set; }

        /// <summary>
        /// OverlapCircleNonAlloc fills at most this many results, so only up to 20 colliders are
        /// checked per probe.
        /// </summary>
        private Collider2D[] collisionArray = new Collider2D[20];

        private Vehicle vehicle;
        private VehicleMovement movement;

        void Start()
        {
            vehicle = GetComponent<Vehicle>();
            movement = vehicle.VehicleMovement.GetComponent<VehicleMovement>();


            ShowError.ShowComponentNotFoundError<Vehicle, VehicleDetection>(vehicle, this);
            ShowError.ShowComponentNotFoundError<VehicleMovement, VehicleDetection>(movement, this);
        }

        void FixedUpdate()
        {
            if (!vehicle || !movement)
                return;
            // Nothing runs until a path is assigned, because every probe point is read from the
            // current path.
            if (vehicle.CurrentPath == null || !Active)
                return;


            // Detection is edge-triggered: the events fire only on the switch from clear to
            // detected or back, not every frame.
            if (VehicleDetected())
            {
                if (!AnyVehicleDetected)
                {
                    WhenVehicleDetected();
                }
            }
            else
            {
                if (AnyVehicleDetected)
                {
                    WhenVehicleGone();
                }
            }
        }

        void WhenVehicleDetected()
        {
            AnyVehicleDetected = true;
            OnVehicleDetected?.Invoke(this);
        }

        void WhenVehicleGone()
        {
            AnyVehicleDetected = false;
            OnVehicleGone?.Invoke(this);
        }

        private bool VehicleDetected()
        {
            // Example: searchDistance 1 and searchDivision 2 give probes at 0.5 and 1.0 ahead,
            // checked nearest first. The loop stops at the first hit.
            float distancePerSearch = searchDistance / searchDivision;

            for (int i = 0; i < searchDivision; i++)
            {
                float distanceToSearch = distancePerSearch * (i + 1);

                if (AnyVehicleDetectedAt(CalculateSearchPoint(distanceToSearch)))
                {
                    return true;
                }
            }

            return false;
        }

        bool AnyVehicleDetectedAt(Vector2 position)
        {
            int numberOfColliders = Physics2D.OverlapCircleNonAlloc(position, searchRadius, collisionArray, vehicleMask);
            for (int c = 0; c < numberOfColliders; c++)
            {
                if (IsNotPartOfThisVehicle(collisionArray[c].gameObject))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsNotPartOfThisVehicle(GameObject other)
        {
            // Colliders on the movement's own object, or children of this transform, belong to
            // this vehicle and are skipped.
            return other.gameObject != movement.gameObject
                && other.transform.parent != transform;
        }

        Vector3 CalculateSearchPoint(float searchDistance)
        {
            // The vehicle's current point index is converted to a distance along the path before
            // the search offset is added.
            float searchPointDistance = vehicle.CurrentPath.GetPathPoints().ConverteIndexToDistance(movement.CurrentPathPointIndex);
            int multiplayer = GetMultiplier();
            searchPointDistance += multiplayer * searchDistance;

            // On a looping path the target may overshoot the path's total length, so it may need
            // wrapping.
            CheckIfToLoopDistance(ref searchPointDistance);

            return vehicle.CurrentPath.GetPathPoints().GetPointAtDistance(searchPointDistance);
        }

        private void CheckIfToLoopDistance(ref float distance)
        {
            bool activeLooping = loopedSearch && vehicle.CurrentPath.PathType == PathClasses.Path.Type.Normal;
            // Example: total 10 and distance 11 give a final distance of -1, so the search wraps
            // to distance 1. Only overshoot past the end wraps; a distance below zero passes
            // through unchanged.
            float finalDistance = vehicle.CurrentPath.GetPathPoints().TotalDistance - distance;

            if (activeLooping && finalDistance < 0)
            {
                distance = -finalDistance;
            }
        }

        private int GetMultiplier()
        {
            // On normal paths backward travel searches toward lower distances. Connectors always
            // search forward.
            if (vehicle.CurrentPath.PathType != PathClasses.Path.Type.Connector)
            {
                return vehicle.MovementDirection == Direction.Forward ? 1 : -1;
            }

            return 1;
        }
    }
}
