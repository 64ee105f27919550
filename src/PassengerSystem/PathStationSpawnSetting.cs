/*
 * Gives the station placer, for each path, the span of path time a station may start in and the
 * side it is drawn on. The base span runs between the path's end points. AdjustedLimits trims that
 * span by the length a row of passengers needs, converting through distance along the path's
 * points, so the whole row stays inside the ends.
 */
using Helper;
using Railways.PathClasses;
using UnityEngine;

namespace Railways.PassengerSystem {
  [RequireComponent(typeof(Path))]
  public class PathStationSpawnSetting : MonoBehaviour {


    public VerticalDirection SpawnSide;

    Path path;
    PathEndPoints endPoints;

    public Path GetPath() {
      if(path == null) {
        path = GetComponent<Path>();
      }
      return path;
    }
    public PathEndPoints GetEndPoints() {
      if(endPoints == null) {
        endPoints = GetComponent<PathEndPoints>();
      }
      return endPoints;
    }

    /// <summary>
    /// Station should not spawn overlaping the ends.
    /// </summary>
    public Range SpawnRange => new Range {
      Minimum = GetEndPoints().leftEndPosition,
      Maximum = GetEndPoints().rightEndPosition,
    };

    /// <summary>
    /// Limits change after knowing passengerCount amd Direction of spawn.
    /// </summary>
    public Range AdjustedLimits(int passengerCount, Direction spawnDirection) {
      // Example: 5 passengers need 3.0 units. Going Backward, the row grows toward higher
      // distance, so the maximum is pulled back 3.0 units; otherwise the minimum is pushed forward
      // by 3.0.
      var range = SpawnRange;

      var distance = StationLengthFromPassengers(passengerCount);
      if(spawnDirection == Direction.Backward) {
        range.Maximum = AddDistanceWithTime(-distance, SpawnRange.Maximum);
      } else {
        range.Minimum = AddDistanceWithTime(distance, SpawnRange.Minimum);
      }

      return range;
    }

    /// <summary>
    /// Calculates the limits of station at given time.
    /// </summary>
    public Range CalculateStationRange(float time, int passengerCount, Direction spawnDirection) {
      Range range;

      var distance = StationLengthFromPassengers(passengerCount);
      if(spawnDirection == Direction.Backward) {
        range.Minimum = time;
        range.Maximum = AddDistanceWithTime(distance, time);
      } else {
        range.Minimum = AddDistanceWithTime(-distance, time);
        range.Maximum = time;
      }
      return range;
    }

    /// <summary>
    /// 0.6 units per passenger, the same as the spawner's default spacing.
    /// </summary>
    float StationLengthFromPassengers(int passengerCount) => (passengerCount * 0.5f) + (0.1f * passengerCount);

    /// <summary>
    /// Round trip through PathPoints index conversions, so the result snaps to its point spacing.
    /// </summary>
    float AddDistanceWithTime(float distance, float time) {
      var d = GetPath().GetPathPoints().ConverteTimeToDistance(time);
      d += distance;
      return GetPath().GetPathPoints().ConverteDistanceToTime(d);
    }
  }
}
