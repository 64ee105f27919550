/*
 * Raises OnReachedEndPoint once when the vehicle comes within 0.2 units of the far end of the
 * normal path it is on. Each path change re-arms the check. It picks the right end point when
 * moving forward and the left one when moving backward. Connector and other path types switch the
 * check off.
 */
using Railways.PathClasses;
using System;
using UnityEngine;

namespace Railways.VehicleClasses
{
    public class VehicleReachedEndPoint : MonoBehaviour 
    {
        private static readonly float MinSqrDistance = 0.2f * 0.2f;

        public Action OnReachedEndPoint { get; set; }

        private Vehicle vehicle;
        private VehicleMovement movement;

        private bool active;
        private Vector2 endPosition;
        private float sqrDistance;


        public void Start() 
        {
            vehicle = GetComponent<Vehicle>();
            movement = vehicle ? vehicle.VehicleMovement : null;

            if (movement) 
            {
                movement.OnCurrentPathChange += PathChanged;
                PathChanged(movement.CurrentPath);
            }

            ShowError.ShowComponentNotFoundError<Vehicle, VehicleReachedEndPoint>(vehicle, this);
            ShowError.ShowComponentNotFoundError<VehicleMovement, VehicleReachedEndPoint>(movement, this);
        }

        private void PathChanged(Path newPath) 
        {
            // The direction is read at the moment of the path change; a later direction change
            // does not update endPosition.
            active = newPath.PathType == Path.Type.Normal;

            PathEndPoints endPoints = newPath.GetComponent<PathEndPoints>();
            if (active && endPoints) 
            {
                endPosition = movement.CurrentDirection == Direction.Forward 
                    ? endPoints.RightPosition 
                    : endPoints.LeftPosition;
            }
        }

        private void FixedUpdate() 
        {
            if (!active) return;

            sqrDistance = (endPosition - vehicle.Position).sqrMagnitude;

            // Comparing squared values avoids a square root; the limit is 0.04.
            if (sqrDistance <= MinSqrDistance) 
            {
                OnReachedEndPoint?.Invoke();
                // Clearing active means the event fires at most once until the next path change.
                active = false;
            }   
        }
    }
}
