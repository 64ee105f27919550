/*
 * Draws a pulse line ahead of the vehicle along its current path and every queued path. CreateNew
 * spawns and colors the pulse, fills the point list and draws a fading line. It also hooks Destroy
 * to the vehicle's loop completion. While an instance exists, DelayedUpdate rebuilds the whole
 * list and makes the pulse follow it. The list is created once with room for 2000 points and is
 * cleared, not reallocated, on each rebuild.
 */
using Railways.VehicleClasses;
using Railways.PathClasses;
using UnityEngine;
using System;

namespace Railways.Effects.VehicleEffects
{
    public class ForwardPulse
    {
        VehiclePulseDrawer drawer;
        PulseEffect PulsePrefab;
        PulseEffect pulseInstance;
        PerformantList<Vector3> points;
        Vehicle vehicle;
        VehiclePathQueue queue;

        // Cacheing
        Transform transform => drawer.transform;

        // Events
        public Action OnPulseFinished
        {
            // Reads and writes the current instance's event, so it needs CreateNew first;
            // pulseInstance is null before that and after Destroy.
            get { return pulseInstance.OnPulseFinished; }
            set { pulseInstance.OnPulseFinished = value; }
        }

        public ForwardPulse(VehiclePulseDrawer drawer, PulseEffect pulsePrefab)
        {
            this.drawer = drawer;
            PulsePrefab = pulsePrefab;
            points = new PerformantList<Vector3>(2000);
            vehicle = drawer.GetVehicle();
            queue = drawer.GetPathQueue();
        }

        public void CreateNew()
        {
            pulseInstance = SpawnManager.Spawn(PulsePrefab, transform.position);
            pulseInstance.SetColor(drawer.GetColor().MyColor);
            UpdatePointsArray(); // Set points
            pulseInstance.DrawFadingLine(points);

            // Destroy the forward pulse after current path completion, so a new one can take it's place.
            vehicle.OnLoopCompleted -= Destroy;
            // Removing before adding keeps exactly one subscription, however many times CreateNew
            // runs.
            vehicle.OnLoopCompleted += Destroy;
        }

        public void Destroy()
        {
            if (pulseInstance) SpawnManager.Despawn(pulseInstance);
            // Cleared so DelayedUpdate skips work until the next CreateNew.
            pulseInstance = null;
        }

        public void DelayedUpdate()
        {
            if (pulseInstance)
            {
                UpdatePointsArray();
                pulseInstance.FollowPath(points);
            }
        }

        void UpdatePointsArray()
        {
            // lastPath starts as the current path and tracks the previous path, whose end is the
            // start for the next one.
            Path[] queuedPaths = queue.ToArray();
            Path lastPath = vehicle.CurrentPath;

            points.Clear();
            GetPointsForCurrentPath();

            // Combine points from queued paths into one list
            for (int i = 0; i < queuedPaths.Length; i++)
            {
                GetPointsForPath(queuedPaths[i], lastPath);
                lastPath = queuedPaths[i];
            }
        }

        private void GetPointsForCurrentPath()
        {
            // Get points for currentPath
            PathPoints points = vehicle.CurrentPath.GetPathPoints();

            // Paths that aren't Normal are always read in stored order; Normal paths follow the
            // vehicle's direction.
            bool pathIsAscending =
                vehicle.CurrentPath.PathType != Path.Type.Normal ||
                vehicle.MovementDirection == Direction.Forward;

            if (pathIsAscending)
                points.ToListFromIndex(this.points, vehicle.Follower.CurrentPathPointIndex);
            else
                points.ToListFromIndexBackward(this.points, vehicle.Follower.CurrentPathPointIndex);
        }

        private void GetPointsForPath(Path path, Path lastPath)
        {
            // The previous path's point at distance 0 from its end becomes the start from which
            // this path's points are read.
            Vector3 start = lastPath.GetPathPoints().GetPointAtDistanceFromEnd(0);

            bool pathIsAscending =
                path.PathType != Path.Type.Normal ||
                vehicle.MovementDirection == Direction.Forward;

            if (pathIsAscending)
                path.GetPathPoints().ToListFromPosition(this.points, start, 3);
            else
                path.GetPathPoints().ToListFromPositionBackward(this.points, start, 3);
        }
    }
}
