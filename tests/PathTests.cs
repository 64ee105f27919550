/*
 * Checks the path geometry vehicles and connectors use: Path length, point lookup and closest
 * distance in world space, end-point indices, step-by-step navigation with end events, and
 * connector curves that can be rebuilt. Each test builds its GameObjects inside an empty scene
 * registered as index 4. NewPath writes local points into the private points field, so the
 * object's position and scale place them in the world.
 */
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using UnityEngine;
using Xunit;

namespace Railways.Tests
{
    // The path rules vehicles and connectors rest on, with paths as GameObjects in a loaded scene.
    public class PathTests : GameTest
    {
        public PathTests()
        {
            // Registers and loads an empty scene so the objects each test creates live in a loaded
            // scene.
            Engine.RegisterScene(4, "Paths", () => { });
            Engine.LoadSceneNow(4);
        }

        /// <summary>
        /// Points are local: world = position + scale × point, so position (1,1,0) with scale 2
        /// puts (3,0,0) at (7,1,0).
        /// </summary>
        static Path NewPath(Vector3 position, float scale, params Vector3[] points)
        {
            var go = new GameObject("Path");
            go.transform.position = position;
            go.transform.localScale = Vector3.one * scale;
            var path = go.AddComponent<Path>();
            Engine.SetField(path, "points", points);
            return path;
        }

        /// <summary>
        /// Compares by distance instead of per component, with a default tolerance of 0.001.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
            Assert.True((expected - actual).magnitude <= tolerance, $"expected {expected}, got {actual}");

        [Fact]
        public void Path_MeasuresAndLocatesInWorldSpace()
        {
            // World points (1,1) (7,1) (7,9).
            var path = NewPath(new Vector3(1, 1, 0), 2, Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 4, 0));

            // Segments of 6 and 8 give 14; distance 7 is 6 along the first segment plus 1 up, so
            // (7,2); distances below 0 or past the length clamp to the ends.
            Assert.Equal(14f, path.PathLength, 3);
            Near(new Vector3(7, 2, 0), path.GetPointAtDistance(7));
            Near(new Vector3(1, 1, 0), path.GetPointAtDistance(-1));
            Near(new Vector3(7, 9, 0), path.GetPointAtDistance(100));
            // (10,5) projects onto the vertical segment at y 5, giving 6 + 4 = 10; (3,-5) projects
            // onto the first segment at x 3, giving 2; (-4,0) clamps to 0.
            Assert.Equal(10f, path.GetClosestDistanceAlongPath(new Vector3(10, 5, 0)), 3);
            Assert.Equal(2f, path.GetClosestDistanceAlongPath(new Vector3(3, -5, 0)), 3);
            Assert.Equal(0f, path.GetClosestDistanceAlongPath(new Vector3(-4, 0, 0)), 3);
        }

        [Fact]
        public void PathEndPoints_IndicesAtTheirTimes()
        {
            // On a 10-unit straight path, fractions 0.25 and 0.75 should land near x 2.5 and 7.5;
            // the 0.2 tolerance allows for sample spacing.
            var path = NewPath(Vector3.zero, 1, Vector3.zero, new Vector3(10, 0, 0));
            var ends = path.gameObject.AddComponent<PathEndPoints>();
            ends.leftEndPosition = 0.25f;
            ends.rightEndPosition = 0.75f;
            var points = path.GetPathPoints().ToList();

            Assert.Equal(2.5f, points[ends.LeftIndex].x, 0.2f);
            Assert.Equal(7.5f, points[ends.RightIndex].x, 0.2f);
            Near(points[ends.LeftIndex], ends.LeftPosition);
            Near(points[ends.RightIndex], ends.RightPosition);
        }

        [Fact]
        public void PathNavigation_LeadsToEachEnd_RaisesItOnce()
        {
            var path = NewPath(Vector3.zero, 1, Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 3, 0));
            var points = path.GetPathPoints().ToList();
            var follower = new GameObject("Follower").transform;
            var nav = new PathNavigation(path, follower);
            nav.UpdateMinDistance(5);
            int ends = 0, starts = 0;
            nav.OnReachedEnd += () => ends++;
            nav.OnReachedStart += () => starts++;

            // 150 steps of 0.1 cover 15 units, more than the path's length of 7; movement stops
            // once the end is reported, and the remaining calls check the event is not raised a
            // second time.
            for (int i = 0; i < 150; i++)
            {
                var direction = nav.Forward();
                if (ends == 0) follower.position += direction * 0.1f;
            }
            Assert.Equal(1, ends);
            Assert.Equal(points.Count - 1, nav.CurrentIndex);
            Near(points[points.Count - 1], follower.position, 0.15f);

            // Going back raises the start event once, leaves the end count at 1 and returns the
            // index to 0.
            for (int i = 0; i < 150; i++)
            {
                var direction = nav.Backward();
                if (starts == 0) follower.position += direction * 0.1f;
            }
            Assert.Equal(1, starts);
            Assert.Equal(1, ends);
            Assert.Equal(0, nav.CurrentIndex);
            Near(Vector3.zero, follower.position, 0.15f);
        }

        [Fact]
        public void ConnectorPath_CurvesFromAToB_AndRebuilds()
        {
            // Although the object sits at (2,3), the expected points equal the curve data's
            // coordinates.
            var go = new GameObject("Connector");
            go.transform.position = new Vector3(2, 3, 0);
            var path = go.AddComponent<Path>();
            var connector = go.AddComponent<ConnectorPath>();
            var curve = new ConnectorPath.CurveData
            {
                PointA = new ConnectorPath.CurveData.CurvePoint { Start = Vector3.zero, End = new Vector3(1, 0, 0), CurveFactor = 1 },
                PointB = new ConnectorPath.CurveData.CurvePoint { Start = new Vector3(5, 4, 0), End = new Vector3(5, 5, 0), CurveFactor = 1 },
            };
            connector.CreatePath(curve, 0.5f);

            Assert.Equal(Path.Type.Connector, path.PathType);
            // The curve runs from A's End to B's Start; its length must exceed √32, the straight
            // distance from (1,0) to (5,4).
            Near(new Vector3(1, 0, 0), path.GetPointAtDistance(0));
            Near(new Vector3(5, 4, 0), path.GetPointAtDistance(path.PathLength));
            Assert.True(path.PathLength > Mathf.Sqrt(32));
            var leaving = path.GetPointAtDistance(0.3f);
            // Near the start the curve keeps A's direction along +x; near the end it lies above
            // B's Start, on the side toward B's End.
            Assert.True(leaving.x > 1.2f && Mathf.Abs(leaving.y) < 0.1f, $"leaves along A: {leaving}");
            var arriving = path.GetPointAtDistance(path.PathLength - 0.3f);
            Assert.True(Mathf.Abs(arriving.x - 5) < 0.1f && arriving.y > 4.2f, $"arrives from B.End: {arriving}");

            path.GetPathPoints(); // sampled once, as while dragging
            curve.PointB = new ConnectorPath.CurveData.CurvePoint { Start = new Vector3(6, -2, 0), End = new Vector3(6, -3, 0), CurveFactor = 1 };
            // Rebuilding after one sampling must refresh the samples, so the last point moves to
            // the new B Start at (6,-2).
            connector.CreatePath(curve, 0.5f);
            var points = path.GetPathPoints().ToList();
            Near(new Vector3(6, -2, 0), points[points.Count - 1], 0.2f);
        }
    }
}
