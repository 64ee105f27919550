/*
 * A Path keeps local points and a version number that SetPoints bumps. The world-space cache
 * (world, lengths) rebuilt by Refresh and the PathPoints from GetPathPoints each compare their
 * built version with it before reuse. Distances are arc lengths in world units, taken from
 * lengths, the running sum of segment lengths.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Railways.PathClasses {
  // A polyline track: serialized local points, measured in world space.
  public class Path : MonoBehaviour {
    public enum Type { None, Normal, Connector }

    [SerializeField] Type type = Type.Normal;
    [SerializeField] List<Vector3> points = new List<Vector3>();

    Vector3[] world;
    float[] lengths;
    /// <summary>
    /// builtVersion and builtWorld record which version each cache was built from.
    /// </summary>
    int version;
    int builtVersion = -1;
    int builtWorld;
    PathPoints pathPoints;

    public Type PathType => type;

    public float PathLength {
      get {
        Refresh();
        // The last lengths entry is the total length; an empty path has length 0.
        return world.Length > 0 ? lengths[world.Length - 1] : 0;
      }
    }

    // Replaces the local points (ConnectorPath); world points and PathPoints are rebuilt on next use.
    public void SetPoints(List<Vector3> localPoints, Type pathType) {
      type = pathType;
      points.Clear();
      points.AddRange(localPoints);
      version++;
    }

    public PathPoints GetPathPoints() {
      if(pathPoints == null) {
        // The first call builds at the default division; later calls rebuild only after SetPoints.
        pathPoints = new PathPoints(this, PathPoints.Default_Division_Size);
      } else if(builtVersion != version) {
        pathPoints.UpdatePathPoints(PathPoints.Default_Division_Size);
      }
      builtVersion = version;
      return pathPoints;
    }

    public Vector3 GetPointAtDistance(float distance) {
      Refresh();
      int last = world.Length - 1;
      if(last < 0) {
        // With no points, falls back to the object's position.
        return transform.position;
      }
      if(distance <= 0 || last == 0) {
        return world[0];
      }
      if(distance >= lengths[last]) {
        return world[last];
      }
      // Binary search for lengths[lo] <= distance < lengths[hi]: lengths 0, 2, 5 and distance 3
      // give lo 1, hi 2, and a point one third along that segment.
      int lo = 0, hi = last;
      while(hi - lo > 1) {
        int mid = (lo + hi) / 2;
        if(lengths[mid] <= distance) lo = mid; else hi = mid;
      }
      var segment = lengths[hi] - lengths[lo];
      // Zero-length segments from repeated points return their start instead of dividing by zero.
      return segment > 0 ? Vector3.Lerp(world[lo], world[hi], (distance - lengths[lo]) / segment) : world[lo];
    }

    public float GetClosestDistanceAlongPath(Vector3 position) {
      Refresh();
      float best = float.MaxValue, result = 0;
      for(int i = 0; i + 1 < world.Length; i++) {
        Vector3 ab = world[i + 1] - world[i], ap = position - world[i];
        var sqrLength = ab.sqrMagnitude;
        // t projects the position onto the segment, clamped to its ends.
        var t = sqrLength > 0 ? Mathf.Clamp01(Vector3.Dot(ap, ab) / sqrLength) : 0;
        var sqr = (ap - ab * t).sqrMagnitude;
        if(sqr < best) {
          best = sqr;
          // Turns the segment fraction into distance along the whole path.
          result = Mathf.Lerp(lengths[i], lengths[i + 1], t);
        }
      }
      // Fewer than two points yield 0.
      return result;
    }

    public Vector3 GetClosestPoint(Vector3 position) => GetPointAtDistance(GetClosestDistanceAlongPath(position));

    void Refresh() {
      // Rebuilt only when the points changed or nothing was built yet.
      if(world != null && builtWorld == version) {
        return;
      }
      builtWorld = version;
      world = new Vector3[points.Count];
      lengths = new float[points.Count];
      for(int i = 0; i < world.Length; i++) {
        world[i] = transform.TransformPoint(points[i]);
        lengths[i] = i == 0 ? 0 : lengths[i - 1] + (world[i] - world[i - 1]).magnitude;
      }
    }
  }
}
