/*
 * CreatePath samples a cubic curve between two curve points at the given spacing and stores it in
 * the sibling Path as Connector-type local points. CreateDetailedPath rebuilds the remembered
 * curve at the default spacing, and CreatePathSprite asks a PathSpriteCreator on the same object,
 * if there is one, to draw it.
 */
using System.Collections.Generic;
using Railways.PathClasses;
using UnityEngine;

namespace Railways.PathConnectorClasses
{
    // The curved Connector-type Path the player draws from a vehicle to another track.
    public class ConnectorPath : MonoBehaviour
    {
        public struct CurveData
        {
            public CurvePoint PointA;
            public CurvePoint PointB;

            public struct CurvePoint
            {
                public Vector3 Start;
                public Vector3 End;
                /// <summary>
                /// Scales the handle length; 0 puts the control point on the endpoint.
                /// </summary>
                public float CurveFactor;
            }
        }

        private readonly List<Vector3> localPoints = new List<Vector3>();
        private CurveData lastCurve;
        private Path path;

        public Path Path
        {
            get
            {
                if (path == null)
                {
                    path = GetComponent<Path>();
                }
                return path;
            }
        }

        public void CreatePath(CurveData curve, float division)
        {
            lastCurve = curve;
            BuildCurve(curve, division);
        }

        public void CreateDetailedPath()
        {
            BuildCurve(lastCurve, PathPoints.Default_Division_Size);
        }

        public void CreatePathSprite()
        {
            PathSpriteCreator sprite = GetComponent<PathSpriteCreator>();
            if (sprite)
            {
                sprite.CreateSprite();
            }
        }

        // Cubic Bézier: leaves A.End along A.End - A.Start, arrives at B.Start coming from B.End.
        private void BuildCurve(CurveData curve, float division)
        {
            Vector3 p0 = curve.PointA.End;
            Vector3 p3 = curve.PointB.Start;
            // Handles are half the straight gap between endpoints, so curves scale with it:
            // endpoints 4 apart with CurveFactor 1 put each control point 2 from its end.
            float handle = (p3 - p0).magnitude * 0.5f;
            Vector3 p1 = p0 + (curve.PointA.End - curve.PointA.Start).normalized * handle * curve.PointA.CurveFactor;
            Vector3 p2 = p3 + (curve.PointB.End - curve.PointB.Start).normalized * handle * curve.PointB.CurveFactor;

            float length = (p1 - p0).magnitude + (p2 - p1).magnitude + (p3 - p2).magnitude;
            // The control polygon's length bounds the curve length from above, so segments are at
            // most division long: length 3 and division 0.5 give 6 segments, 7 points. Division is
            // floored at 0.01.
            int segments = Mathf.Max(1, Mathf.CeilToInt(length / Mathf.Max(division, 0.01f)));

            localPoints.Clear();
            for (int i = 0; i <= segments; i++)
            {
                float t = (float)i / segments, u = 1 - t;
                Vector3 point = p0 * (u * u * u) + p1 * (3 * u * u * t) + p2 * (3 * u * t * t) + p3 * (t * t * t);
                // Stored relative to this transform, since Path keeps local points.
                localPoints.Add(transform.InverseTransformPoint(point));
            }
            Path.SetPoints(localPoints, Path.Type.Connector);
        }
    }
}
