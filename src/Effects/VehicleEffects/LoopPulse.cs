/*
 * Draws a slower pulse, at speed 1.5, over a single loop path, from the point where the vehicle
 * enters it to one end point. CreateNew picks the start and end by the vehicle's direction, then
 * spawns and colors the pulse. It also plays the path's correct animation until the pulse is
 * deleted. Points are refreshed only after the paired ForwardPulse reports finished. After the
 * vehicle completes its loop, the line starts at the vehicle. FixedUpdate then despawns the pulse
 * once the vehicle reaches the last point.
 */
using Railways.VehicleClasses;
using Railways.PathClasses;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    public class LoopPulse
    {
        VehiclePulseDrawer drawer;
        PulseEffect PulsePrefab;

        // Cacheing
        ForwardPulse forwardPulse;

        // Unique
        PerformantList<Vector3> points;
        PulseEffect pulseInstance;
        Vehicle vehicle;
        Path loopPath;
        Vector3 loopStartPosition;
        Vector3 loopEndPoint;
        /// <summary>
        /// Set when the forward pulse finishes, and gates both DelayedUpdate and FixedUpdate.
        /// </summary>
        bool updateLoopPulse;
        /// <summary>
        /// Once set, the point list starts at the vehicle's position instead of the loop start, so
        /// the line shrinks as the vehicle advances.
        /// </summary>
        bool followVehicle;

        public LoopPulse(VehiclePulseDrawer drawer, PulseEffect pulsePrefab, ForwardPulse forwardPulse)
        {
            this.drawer = drawer;
            PulsePrefab = pulsePrefab;
            this.forwardPulse = forwardPulse;
            points = new PerformantList<Vector3>(2000);
            vehicle = drawer.GetVehicle();
        }

        public void CreateNew(Path path)
        {
            UpdateLoopPulseDependencies(path);

            pulseInstance = SpawnManager.Spawn(PulsePrefab, loopStartPosition);
            pulseInstance.SetColor(drawer.GetColor().MyColor);
            SetCorrectEffectForLoopPulse(path);
            pulseInstance.SetSpeed(1.5f);
            UpdatePointsArray();
            pulseInstance.DrawFadingLine(points);

            vehicle.OnLoopCompleted -= FollowWhenLoopFinished;
            // Removing before adding keeps a single subscription across repeated CreateNew calls.
            vehicle.OnLoopCompleted += FollowWhenLoopFinished;
        }

        void FollowWhenLoopFinished()
        {
            followVehicle = true;
        }

        void UpdateLoopPulseDependencies(Path path)
        {
            bool ascending = (vehicle.MovementDirection == Direction.Forward);
            // Moving forward, the line starts at distance 0 from the path's start and ends at
            // LeftPosition; otherwise it starts from the path's end and ends at RightPosition.
            this.loopStartPosition = (ascending ? path.GetPathPoints().GetPointAtDistance(0) : path.GetPathPoints().GetPointAtDistanceFromEnd(0));
            this.loopEndPoint = (ascending ? path.GetComponent<PathEndPoints>().LeftPosition : path.GetComponent<PathEndPoints>().RightPosition);

            loopPath = path;
            // Both flags are reset so a new loop waits again for the forward pulse and the loop
            // completion.
            updateLoopPulse = false;
            followVehicle = false;

            // When a normal pulse finishes, update the loop pulse as well
            forwardPulse.OnPulseFinished += () => updateLoopPulse = true;
        }

        void SetCorrectEffectForLoopPulse(Path path)
        {
            EndPointAnimatorHandler handler = path.GetComponent<EndPointAnimatorHandler>();
            if (handler)
            {
                handler.PlayCorrect(vehicle);
                // The correct animation is stopped whenever the pulse is deleted, whether through
                // Destroy or otherwise.
                pulseInstance.OnPulseDelete += () => handler.StopCorrect(vehicle);
            }
        }

        public void Destroy()
        {
            if (pulseInstance) SpawnManager.Despawn(pulseInstance);
            pulseInstance = null;
        }

        public void DelayedUpdate()
        {
            if (updateLoopPulse && pulseInstance)
            {
                UpdatePointsArray();
                pulseInstance.FollowPath(points);
            }
        }

        void UpdatePointsArray()
        {
            var start = (followVehicle) ? (Vector3)vehicle.Position : loopStartPosition;
            points.Clear();
            loopPath.GetPathPoints().ToListFromToPosition(points, start, loopEndPoint, 0, -1);
        }

        public void FixedUpdate()
        {
            // Destroy pulse if it is close enough to the loop end
            if (updateLoopPulse && pulseInstance && followVehicle)
            {
                // A squared distance under 0.1 means within about 0.316 units. A vehicle at (0,0)
                // with the last point at (0.3,0) gives 0.09 and despawns. Count is checked first
                // because the list can be empty.
                if (points.Count > 0 && SqrMagnitude(vehicle.Position, (Vector2)points[points.Count - 1]) < 0.1f)
                { Destroy(); }
            }
        }

        private float SqrMagnitude(Vector2 a, Vector2 b)
        {
            return (a - b).sqrMagnitude;
        }
    }
}
