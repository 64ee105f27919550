using System;
using UnityEngine;

namespace Railways.PathClasses {
  // Keeps the index of the next path point ahead of a transform and steers towards it.
  public class PathNavigation {
    readonly PerformantList<Vector3> points;
    readonly Transform transform;
    float minSqrDistance = 0.0025f;
    bool reachedEnd;
    bool reachedStart;
    int target;

    // The last point reached (the one the follower is at); steering aims at `target`, the next one ahead.
    public int CurrentIndex { get; private set; }
    public Action OnReachedEnd { get; set; }
    public Action OnReachedStart { get; set; }

    public PathNavigation(Path path, Transform transform) {
      this.transform = transform;
      var pathPoints = path.GetPathPoints();
      points = pathPoints.ToList();
      CurrentIndex = target = pathPoints.ClosestIndex(transform.position);
    }

    // A point counts as reached within one physics step of travel at this speed.
    public void UpdateMinDistance(float speed) {
      var distance = Mathf.Max(0.05f, speed * Time.fixedDeltaTime);
      minSqrDistance = distance * distance;
    }

    public Vector3 Forward() => Advance(1);

    public Vector3 Backward() => Advance(-1);

    Vector3 Advance(int step) {
      int last = points.Count - 1;
      if(last < 1) {
        return Vector3.zero;
      }
      target = Mathf.Clamp(target, 0, last);
      var position = transform.position;
      while(Reached(target, step, position)) {
        CurrentIndex = target;
        int next = target + step;
        if(next < 0 || next > last) {
          var direction = (points[target] - points[target - step]).normalized;
          RaiseEndEvent(step);
          return direction;
        }
        target = next;
      }
      return (points[target] - position).normalized;
    }

    // Reached when close, or when the point already lies behind along the direction of travel.
    bool Reached(int index, int step, Vector3 position) {
      var toPoint = points[index] - position;
      if(toPoint.sqrMagnitude <= minSqrDistance) {
        return true;
      }
      int other = Mathf.Clamp(index + step, 0, points.Count - 1);
      var travel = other != index ? points[other] - points[index] : points[index] - points[index - step];
      return Vector3.Dot(toPoint, travel) < 0;
    }

    void RaiseEndEvent(int step) {
      if(step > 0 && !reachedEnd) {
        reachedEnd = true;
        OnReachedEnd?.Invoke();
      } else if(step < 0 && !reachedStart) {
        reachedStart = true;
        OnReachedStart?.Invoke();
      }
    }
  }
}
