/*
 * Path points are fetched on each Search, so rebuilt paths are picked up.
 */
using UnityEngine;

namespace Railways.PathClasses {
  // Checks every resolution-th point of the path, then the points around the best one.
  public class FastSearchClosetIndex {
    readonly Path path;
    readonly int step;

    public FastSearchClosetIndex(Path path, int resolution) {
      this.path = path;
      step = resolution;
    }

    public int Search(Vector3 position) {
      var points = path.GetPathPoints().ToList();
      var coarse = Closest(points, position, 0, points.Count - 1, step);
      // The fine pass covers step points either side of the coarse winner; step 10 and coarse 40
      // check 30 to 50 one by one.
      return Closest(points, position, coarse - step, coarse + step, 1);
    }

    static int Closest(PerformantList<Vector3> points, Vector3 position, int from, int to, int step) {
      // An empty range or list returns 0.
      int best = 0;
      float bestSqr = float.MaxValue;
      // Bounds are clamped, so a window reaching past either end is cut to the list.
      to = Mathf.Min(to, points.Count - 1);
      for(int i = Mathf.Max(from, 0); i <= to; i += step) {
        var sqr = (points[i] - position).sqrMagnitude;
        if(sqr < bestSqr) {
          bestSqr = sqr;
          best = i;
        }
      }
      return best;
    }
  }
}
