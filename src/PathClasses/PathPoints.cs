using UnityEngine;
using System;

namespace Railways.PathClasses {
  /// <summary>
  /// Draws line with limited point and manages position and direction.
  /// </summary>
  [Serializable]
  public class PathPoints {
    /// <summary>
    /// Points are sampled this far apart. Time is a 0–1 fraction mapped onto point indices.
    /// </summary>
    public const float Default_Division_Size = 0.2F;

    // used to define if searching does not have to be precise.
    public const int Default_Fast_Search_Skip = 2;
    public const float Default_Pass_Search_Min_Distance = 0.2F;

    // avoids searching from first when less precision is needed.
    FastSearchClosetIndex fastSearch;

    /// <summary>
    /// Total distance of Path.
    /// </summary>
    public float TotalDistance => points.Count * DivisionSize;

    /// <summary>
    /// Starting capacity only.
    /// </summary>
    readonly PerformantList<Vector3> points = new PerformantList<Vector3>(2000);

    Path path;
    float DivisionSize;

    public PathPoints(Path path, float divisionSize) {
      this.path = path;
      this.DivisionSize = divisionSize;
      CalculatePoints();
    }

    public void UpdatePathPoints(float divisionSize) {
      this.DivisionSize = divisionSize;
      CalculatePoints();
    }

    void CalculatePoints() {
      float t = 0;
      float d = 0;
      points.Clear();
      // DivisionSize must be positive or t never reaches 1. A zero PathLength gives one point,
      // since d / 0 is infinite. With length 1.1 and size 0.2, points fall at 0 to 1.0 (6 points,
      // TotalDistance 1.2), and the path end itself is left out.
      while(t < 1) {
        points.Add(path.GetPointAtDistance(d));
        d += DivisionSize;
        t = d / path.PathLength;
      }
    }

    #region Closet Index
    public int ClosestIndex(Vector3 position, bool lessPrecision = false) {
      if(!lessPrecision) {
        return ClosestIndex_Precision(position);
      }
      return ClosestIndex_LessPrecision(position);
    }

    int ClosestIndex_Precision(Vector3 position) {
      var d = path.GetClosestDistanceAlongPath(position);
      return DistanceToIndex(d);
    }

    int ClosestIndex_LessPrecision(Vector3 position) {
      if(fastSearch == null) {
        fastSearch = new FastSearchClosetIndex(path, 20);
      }
      return fastSearch.Search(position);
    }

    #endregion

    /// <summary>
    /// Returns Full List of Positions.
    /// </summary>
    public PerformantList<Vector3> ToList() => points;

    #region ToList

    #region ToList (PositionToPosition)
    /// <summary>
    /// Returns list of point from worldPos to end. Automatically calculates index of worldPos.
    /// </summary>
    /// <param name="offset">Starts adding from (counter + offset). If offset is negative, list will start from past.</param>
    public void ToListFromPosition(PerformantList<Vector3> list, Vector3 worldPos, int offset = 0, bool lessPrecision = false) {
      var index = ClosestIndex(worldPos, lessPrecision);
      ToListFromIndex(list, index, offset);
    }

    /// <summary>
    /// Returns list of point from worldPos to start. Automatically calculates index of worldPos.
    /// </summary>
    /// <param name="offset">Starts adding from (counter + offset). If offset is negative, list will start from past.</param>
    public void ToListFromPositionBackward(PerformantList<Vector3> list, Vector3 worldPos, int offset = 0, bool lessPrecision = false) {
      var index = ClosestIndex(worldPos, lessPrecision);
      ToListFromIndexBackward(list, index, offset);
    }

    /// <summary>
    /// Returns List of point from startIndex to the end.
    /// </summary>
    /// <param name="offset">Starts adding from (index + offset). If offset is negative, list will start from past.</param>
    public void ToListFromIndex(PerformantList<Vector3> list, int index, int offset = 0) {
      // Offsets past either end start at the first or last point.
      index = ClampIndex(index + offset);
      for(int i = index; i < points.Count; i++) {
        list.Add(points[i]);
      }
    }

    /// <summary>
    /// Returns List of point from startIndex to start.
    /// </summary>
    /// <param name="offset">Starts adding from (index + offset). If offset is negative, list will start from past.</param>
    public void ToListFromIndexBackward(PerformantList<Vector3> list, int index, int offset = 0) {
      // Positive offset here moves toward the start.
      index = ClampIndex(index - offset);
      for(int i = index; i >= 0; i--) {
        list.Add(points[i]);
      }
    }
    #endregion

    #region ToList (PositionToPosition)
    /// <param name="startOffset">Starts adding from (start + startOffset). If negative, Starting from past.</param>
    /// <param name="endOffset">Stops adding from (end - endOffset).</param>
    public void ToListFromToPosition(PerformantList<Vector3> list, Vector3 startPos, Vector3 endPos, int startOffset = 0, int endOffset = 0, bool lessPrecision = false) {
      var startIndex = ClosestIndex(startPos, lessPrecision);
      var endIndex = ClosestIndex(endPos, lessPrecision);

      startIndex = ClampIndex(startIndex + startOffset);
      endIndex = ClampIndex(endIndex - endOffset);

      // End index excluded: start 3, end 7 adds 3, 4, 5, 6. Equal indices add nothing.
      var range = Mathf.Abs(endIndex - startIndex);
      var dir = endIndex - startIndex > 0 ? 1 : -1;

      for(int i = 0; i < range; i++) {
        list.Add(points[startIndex + i * dir]);
      }
    }

    #endregion

    #endregion

    /// <summary>
    /// Returns index from distance along path.
    /// </summary>
    int DistanceToIndex(float distance) => ClampIndex(Mathf.FloorToInt(distance / DivisionSize));

    int ClampIndex(int index) => Mathf.Clamp(index, 0, points.Count - 1);

    public Vector3 GetPointAtDistance(float distance) {
      var index = DistanceToIndex(distance);
      var nextIndex = ClampIndex(index + 1);
      // Fraction inside the segment. With size 0.2, distance 0.5 gives index 2 and t 0.5. At the
      // last point both indices are the same, so the result holds there.
      var t = (distance % DivisionSize) / DivisionSize;
      return Vector3.Lerp(points[index], points[nextIndex], t);
    }

    public Vector3 GetPointAtDistanceFromEnd(float distance) {
      // Mirror of GetPointAtDistance: with 10 points, distance 0.5 gives index 7 and moves toward
      // 6.
      var index = (points.Count - 1) - DistanceToIndex(distance);
      var nextIndex = ClampIndex(index - 1);
      var t = (distance % DivisionSize) / DivisionSize;
      return Vector3.Lerp(points[index], points[nextIndex], t);
    }

    int TimeToIndex(float time) {
      // Rounds up: with 10 points, time 0.5 gives ceil(4.5) = 5.
      return Mathf.CeilToInt(ClampTime(time) * (points.Count - 1));
    }

    float ClampTime(float time) => Mathf.Clamp01(time);

    public Vector3 GetPointAtTime(float time) {
      var index = TimeToIndex(time);
      return points[index];
    }

    #region GetDirection
    public Vector3 GetDirectionAtPosition(Vector3 position, bool lessPrecision = false) {
      var index = ClosestIndex(position, lessPrecision);
      return GetDirectionAtIndex(index);
    }

    public Vector3 GetDirectionAtDistance(float distance) => GetDirectionAtIndex(DistanceToIndex(distance));

    public Vector3 GetDirectionAtTime(float time) => GetDirectionAtIndex(TimeToIndex(time));

    Vector3 GetDirectionAtIndex(int index) {
      // Direction spans five points ahead, so the last six share one direction. This needs at
      // least 6 points.
      var lastIndex = Mathf.Clamp(index, 0, points.Count - 1 - 5);
      var nextIndex = lastIndex + 5;
      return (points[nextIndex] - points[lastIndex]).normalized;
    }

    #endregion

    #region  GetDistance
    public float GetDistanceAtPoint(Vector3 point, bool lessPrecision = false) {
      var index = ClosestIndex(point, lessPrecision);
      return ConverteIndexToDistance(index);
    }

    public float GetTimeAtPoint(Vector3 point, bool lessPrecision = false) {
      if(points.Count == 0) { return 0; }
      var index = ClosestIndex(point, lessPrecision);
      // Uses the following point: index 4 of 10 gives 0.5.
      return ConverteIndexToTime(index + 1);
    }

    #endregion

    #region Convertes

    public float ConverteIndexToDistance(int index) {
      return index * DivisionSize;
    }
    public float ConverteIndexToTime(int index) {
      // Divides by Count, unlike TimeToIndex's Count - 1: index 9 of 10 gives 0.9.
      return (float)index / points.Count;
    }

    public float ConverteTimeToDistance(float time) {
      // Snaps to a point: with 10 points and size 0.2, time 0.5 gives index 5, so distance 1.0.
      return TimeToIndex(time) * DivisionSize;
    }

    public float ConverteDistanceToTime(float distance) {
      // Floors to a point: distance 1.1 with size 0.2 and 10 points gives 0.5.
      return ((float)DistanceToIndex(distance)) / points.Count;
    }

    public int ConverteTimeToIndex(float time) {
      return TimeToIndex(time);
    }
    #endregion
  }
}
