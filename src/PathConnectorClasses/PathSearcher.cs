/*
 * Search scans every Path in the scene, skips non-Normal ones and those whose layer isn't in the
 * connector's PathMask, and keeps the one whose closest point is nearest the pointer within
 * DistanceThreshold and the angle limits. SnapedPath is null when none qualifies; HitPoint then
 * keeps its previous value.
 */
using Railways.PathClasses;
using UnityEngine;

namespace Railways.PathConnectorClasses
{
    // Finds the Normal path nearest to the pointer that the connector may snap onto.
    public class PathSearcher
    {
        private readonly PathConnector connector;
        private readonly InputManager input;

        public Path SnapedPath { get; private set; }
        public Vector3 HitPoint { get; private set; }

        public PathSearcher(PathConnector connector, InputManager input)
        {
            this.connector = connector;
            this.input = input;
        }

        public void Search()
        {
            Vector3 pointer = input.PointerWorldPosition;
            // Starting at the threshold makes farther paths fail the comparison without a separate
            // check.
            float bestDistance = connector.DistanceThreshold;
            SnapedPath = null;

            foreach (Path path in Object.FindObjectsOfType<Path>())
            {
                // 1 << layer turns the layer number into its bit in the mask.
                if (path.PathType != Path.Type.Normal || (connector.PathMask & (1 << path.gameObject.layer)) == 0)
                {
                    continue;
                }

                Vector3 hit = path.GetClosestPoint(pointer);
                float distance = (hit - pointer).magnitude;
                if (distance <= bestDistance && WithinAngleLimits(path, hit))
                {
                    bestDistance = distance;
                    SnapedPath = path;
                    HitPoint = hit;
                }
            }
        }

        // The hit point must lie ahead of the connector, and the travel direction there must not turn back.
        private bool WithinAngleLimits(Path path, Vector3 hit)
        {
            Vector2 forward = connector.GetDirection();
            Vector2 toHit = hit - connector.transform.position;
            // The path's direction at the hit, flipped for a vehicle moving backward so it matches
            // the vehicle's motion.
            Vector2 travel = path.GetPathPoints().GetDirectionAtPosition(hit, true);
            if (connector.TargetVehicle.MovementDirection == Direction.Backward)
            {
                travel = -travel;
            }

            // Both angles are unsigned, from 0 to 180 degrees.
            return Vector2.Angle(forward, toHit) <= connector.AngleLimit
                && Vector2.Angle(forward, travel) <= connector.PathAngleLimit;
        }
    }
}
