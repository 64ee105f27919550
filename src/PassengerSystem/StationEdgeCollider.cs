/*
 * Keeps a trigger edge collider on a station's object and tests whether anything on the given
 * layer mask lies near its points. Its points follow a supplied line of positions, padded at each
 * end. The constructor gives the point array and the collider MaxPassengers plus two slots.
 * SetColliderFrom fills the inner slots and derives the two end points. The overlap check probes a
 * circle of radius Margin at every point, converted from station-local to world space.
 */
using UnityEngine;

namespace Railways.PassengerSystem
{
    internal class StationEdgeCollider
    {
        private const float Margin = 0.5f;
        private EdgeCollider2D edgeCollider;

        private Station station;
        private LayerMask mask;
        private readonly Vector2[] collisionCheckPoints;

        public bool IsOverlapingAnything => OverlapCheck();

        /// <summary>
        /// Shared two-slot buffer for the non-allocating queries. The overlap check only needs a
        /// count above zero, and logging reports at most two colliders per point.
        /// </summary>
        private Collider2D[] collisionArray = new Collider2D[2];

        public StationEdgeCollider(Station station, LayerMask mask)
        {
            this.station = station;
            this.mask = mask;
            collisionCheckPoints = new Vector2[station.MaxPassengers + 2]; //start and end margin points
            edgeCollider = station.gameObject.AddComponent<EdgeCollider2D>();
            edgeCollider.isTrigger = true;
            edgeCollider.points = new Vector2[station.MaxPassengers + 2];
        }

        public void EnableEdgeCollider()
        {
            edgeCollider.enabled = true;
        }

        public void DisableEdgeCollider()
        {
            edgeCollider.enabled = false;
        }

        public void SetColliderFrom(Vector3[] list)
        {
            // With fewer than two positions there is no direction for the end padding, so the
            // collider keeps its previous points.
            if (list.Length <= 1)
            {
                return;
            }
            SetColliderPointsPositions(list);
        }

        private void SetColliderPointsPositions(Vector3[] list)
        {
            int points = edgeCollider.pointCount;

            for (int i = 0; i < list.Length; i++)
            {
                collisionCheckPoints[1 + i] = list[i];
            }

            // Extends the line backwards by Margin along its first segment. With slot 1 at (0,0)
            // and slot 2 at (2,0), slot 0 becomes (-0.5,0). The last slot mirrors this from the
            // final two inner slots.
            collisionCheckPoints[0] = collisionCheckPoints[1] - (collisionCheckPoints[2] - collisionCheckPoints[1]).normalized * Margin;
            collisionCheckPoints[points - 1] = collisionCheckPoints[points - 2] - (collisionCheckPoints[points - 3] - collisionCheckPoints[points - 2]).normalized * Margin;
            edgeCollider.points = collisionCheckPoints;
        }

        private bool OverlapCheck()
        {
            bool overlap = false;
            for (int i = 0; i < collisionCheckPoints.Length; i++)
            {
                if (AnyOtherCollidersDetected(collisionCheckPoints[i]))
                {
                    overlap = true;
                    break;
                }
            }
            return overlap;
        }

        private bool AnyOtherCollidersDetected(Vector2 localPoint)
        {
            return Physics2D.OverlapCircleNonAlloc(station.transform.TransformPoint(localPoint), Margin, collisionArray, mask) > 0;
        }

        public void LogAllCollision()
        {
            for (int i = 0; i < collisionCheckPoints.Length; i++)
            {
                int amount = Physics2D.OverlapCircleNonAlloc(station.transform.TransformPoint(collisionCheckPoints[i]), Margin, collisionArray, mask);
                for (int j = 0; j < amount; j++)
                {
                    Debug.Log($" {station.name} ({i}) : {collisionArray[j]} ", collisionArray[j].gameObject);
                }
            }
        }

    }
}
