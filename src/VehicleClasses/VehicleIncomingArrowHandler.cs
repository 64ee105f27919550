/*
 * Triggers an end-point's incoming-arrow animation once a vehicle comes within a fixed index
 * distance of where its path begins in its travel direction. It is a plain class, so its owner
 * must create it with a vehicle that already has a path and call FixedUpdate. Each completed loop
 * re-arms the check, and reaching the start or end point stops the last animation played.
 */
using Railways.Effects;
using Railways.PathClasses;
using UnityEngine;

namespace Railways.VehicleClasses
{
    class VehicleIncomingArrowHandler
    {
        /// <summary>
        /// Measured in path-point indices, not world units.
        /// </summary>
        const float INCOMING_ARROWS_THRESHOLD = 35f;

        private Vehicle vehicle;
        private VehicleReachedStartPoint startPointReached;
        private VehicleReachedEndPoint endPointReached;

        private bool active;
        
        /// <summary>
        /// The path index the vehicle is heading toward: the left end when moving forward and the
        /// right end when moving backward, or 0 when the path has no PathEndPoints.
        /// </summary>
        private int startIndex;

        private bool forwardTest;
        private bool backwardTest;
        private float deltaIndex;


        private Path playingAnimationOnPath;

        public VehicleIncomingArrowHandler(Vehicle vehicle)
        {
            this.vehicle = vehicle;
            startPointReached = vehicle.GetComponent<VehicleReachedStartPoint>();
            endPointReached = vehicle.GetComponent<VehicleReachedEndPoint>();

            // This reads vehicle.CurrentPath, so the vehicle's path must be set before
            // construction.
            ResetIncomingArrowsSearchSettings();
            // Each completed loop re-arms the one-shot check and recomputes the target index.
            vehicle.OnLoopCompleted += ResetIncomingArrowsSearchSettings;
            AddStopIncomingArrowEvent();
        }

        private void ResetIncomingArrowsSearchSettings()
        {
            active = true;

            PathEndPoints pathEnd = vehicle.CurrentPath.GetComponent<PathEndPoints>();
            if (pathEnd)
            {
                startIndex = vehicle.MovementDirection == Direction.Forward ? pathEnd.LeftIndex : pathEnd.RightIndex;
            }
            else
            {
                startIndex = 0;
            }
        }

        private void AddStopIncomingArrowEvent()
        {
            // The stop event is chosen from the direction at construction time only and is not
            // re-chosen if the direction later changes.
            if (vehicle.MovementDirection == Direction.Forward)
                startPointReached.OnReachedStartPoint += StopIncomingArrowForCurrentPath;
            else
                endPointReached.OnReachedEndPoint += StopIncomingArrowForCurrentPath;
        }

        public void FixedUpdate()
        {
            if (!active)
                return;

            // Example: moving forward with startIndex 100 and current index 70, deltaIndex is 30.
            // That is within 35, so the arrow plays. A vehicle already past the index, giving a
            // negative delta, also passes the forward test.
            deltaIndex = startIndex - vehicle.Follower.CurrentPathPointIndex;

            forwardTest = vehicle.MovementDirection == Direction.Forward && deltaIndex <= INCOMING_ARROWS_THRESHOLD;
            backwardTest = vehicle.MovementDirection == Direction.Backward && deltaIndex >= -INCOMING_ARROWS_THRESHOLD;

            if (forwardTest || backwardTest)
            {
                PlayIncomingArrow();
                // The check disarms even if PlayIncomingArrow returned early because the level is
                // inactive, so the arrow is skipped until the next loop.
                active = false;
            }
        }

        private void PlayIncomingArrow()
        {
            if (LevelManager.Instance
                && !LevelManager.Instance.LevelActive)
            {
                return;
            }

            EndPointAnimatorHandler animator = vehicle.CurrentPath.GetComponent<EndPointAnimatorHandler>();
            if (animator)
            {
                animator.PlayIncomingArrow(vehicle);
                // The path is remembered so the stop call reaches the same animator after the
                // vehicle changes paths.
                playingAnimationOnPath = vehicle.CurrentPath;
            }
        }

        private void StopIncomingArrowForCurrentPath()
        {
            if (playingAnimationOnPath == null)
                return;

            EndPointAnimatorHandler animator = playingAnimationOnPath.GetComponent<EndPointAnimatorHandler>();
            if (animator)
            {
                animator.StopIncomingArrow(vehicle);
            }
        }
    }
}
