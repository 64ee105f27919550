/*
 * Stretches are gathered into one reused point list and written to a LineRenderer that is added on
 * first use if the object has none. DrawPaths joins several stretches in order into one line,
 * while DrawPath draws a single stretch.
 */
using Railways.PathClasses;
using UnityEngine;

namespace Railways.Effects
{
    // Draws path stretches as one LineRenderer line.
    public class PathLineDrawer : MonoBehaviour
    {
        /// <summary>
        /// The list starts with room for 1000 points and is cleared before each draw.
        /// </summary>
        private readonly PerformantList<Vector3> points = new PerformantList<Vector3>(1000);
        private LineRenderer line;

        private LineRenderer Line
        {
            get
            {
                if (line == null)
                {
                    line = GetComponent<LineRenderer>();
                    if (line == null)
                    {
                        line = gameObject.AddComponent<LineRenderer>();
                    }
                }
                return line;
            }
        }

        public void SetColor(Color color)
        {
            Line.startColor = color;
            Line.endColor = color;
        }

        public void SetSortingOrder(int order)
        {
            Line.sortingOrder = order;
        }

        public void SetMaterial(Material material)
        {
            Line.sharedMaterial = material;
        }

        public void HidePath()
        {
            Line.enabled = false;
        }

        public void DrawPaths(PerformantList<PathDrawerData> paths)
        {
            points.Clear();
            for (int i = 0; i < paths.Count; i++)
            {
                AddPoints(paths[i]);
            }
            Draw();
        }

        public void DrawPath(PathDrawerData path)
        {
            points.Clear();
            AddPoints(path);
            Draw();
        }

        private void AddPoints(PathDrawerData data)
        {
            PathPoints pathPoints = data.Path.GetPathPoints();
            PerformantList<Vector3> all = pathPoints.ToList();
            // Only Normal paths travelled Backward are walked in reverse; every other case walks
            // the points forward.
            int step = data.Path.PathType != Path.Type.Normal || data.Direction == Direction.Forward ? 1 : -1;
            int first = step > 0 ? 0 : all.Count - 1;
            int start = data.StartPoint.HasValue ? pathPoints.ClosestIndex(data.StartPoint.Value, true) : first;
            // Without given points, the stretch runs from the first point in travel direction to
            // the opposite end; given points are mapped to their closest indices.
            int end = data.EndPoint.HasValue ? pathPoints.ClosestIndex(data.EndPoint.Value, true) : all.Count - 1 - first;

            // The loop runs while i has not passed end in the step direction: step -1 from 5 to 2
            // adds indices 5, 4, 3, 2, and a start already past the end adds nothing.
            for (int i = start; (end - i) * step >= 0; i += step)
            {
                points.Add(all[i]);
            }
        }

        private void Draw()
        {
            // positionCount is set first so that every index passed to SetPosition is in range.
            Line.positionCount = points.Count;
            for (int i = 0; i < points.Count; i++)
            {
                Line.SetPosition(i, points[i]);
            }
            Line.enabled = true;
        }
    }
}
