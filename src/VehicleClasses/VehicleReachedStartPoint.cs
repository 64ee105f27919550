/*
 * Raises OnReachedStartPoint when the vehicle reaches the start end of its normal path. This
 * happens in two ways: by coming within 0.2 units of that end, or on a path change, depending on
 * how the last recorded point index compares with the stored start index. For each normal path it
 * stores the start position and path-point index, using the left end when moving forward and the
 * right end when moving backward. FixedUpdate tracks the distance and the last point index.
 */
using Railways.PathClasses;
using System;
using UnityEngine;

namespace Railways.VehicleClasses
{
    public class VehicleReachedStartPoint : MonoBehaviour 
    {
        private static readonly float MinSqrDistance = 0.2f * 0.2f;

        public Action OnReachedStartPoint { get; set; }

        protected VehicleMovement movement;
        private PathEndPoints endPoints;

        private bool searching;
        private Vector3 startPoint;
        private float sqrDis;

        /// <summary>
        /// A value of -1 means no normal path has been seen yet, and it keeps the path-change check
        /// off.
        /// </summary>
        private int startIndex = -1;
        private int vehicleLastKnownIndex;


        private void Start() 
        {
            Vehicle vehicle = GetComponent<Vehicle>();
            movement = vehicle ? vehicle.VehicleMovement : null;
            
            if (movement) 
            {
                movement.OnCurrentPathChange += PathChanged;
                PathChanged(movement.CurrentPath);
            }

            ShowError.ShowComponentNotFoundError<Vehicle, VehicleReachedStartPoint>(vehicle, this);
            ShowError.ShowComponentNotFoundError<VehicleMovement, VehicleReachedStartPoint>(movement, this);
        }

        protected void PathChanged(Path newPath) 
        {
            // This check runs before startIndex is replaced, so it uses the stored values of the
            // path being left, judged by the current direction.
            InvokeReachedStartPointIfNeeded(newPath);
            searching = newPath.PathType == Path.Type.Normal;

            if (searching) 
            {
                endPoints = newPath.GetComponent<PathEndPoints>();
                startPoint = movement.CurrentDirection == Direction.Forward ? endPoints.LeftPosition : endPoints.RightPosition;
                startIndex = movement.CurrentDirection == Direction.Forward ? endPoints.LeftIndex : endPoints.RightIndex;
            }
        }

        private void InvokeReachedStartPointIfNeeded(Path newPath) 
        {
            // Example moving forward with a start index of 3: a last known index of 2 gives !(3 <
            // 2), which is true, so the event fires; a last known index of 5 does not fire it.
            // Moving backward, the comparison is reversed.
            if (startIndex == -1 || newPath.PathType == Path.Type.None) return;

            bool reachedStartPointForward 
                = movement.CurrentDirection == Direction.Forward && !(startIndex < vehicleLastKnownIndex);

            bool reachedStartPointBackward
                = movement.CurrentDirection == Direction.Backward && !(startIndex > vehicleLastKnownIndex);

            if (reachedStartPointForward || reachedStartPointBackward) 
            {
                OnReachedStartPoint?.Invoke();
            }
        }

        private void FixedUpdate() 
        {
            if (searching && endPoints) 
            {
                sqrDis = (movement.transform.position - startPoint).sqrMagnitude;
                // The index is recorded every physics step so the path-change check has the last
                // index seen on the old path.
                vehicleLastKnownIndex = movement.CurrentPathPointIndex;

                if (sqrDis <= MinSqrDistance) 
                {
                    OnReachedStartPoint?.Invoke();
                    // This stops only the distance check; the path-change check can still raise
                    // the event later.
                    searching = false;
                }
            }
        }
    }
}
