/*
 * Lays out and creates one station's passengers. It computes positions along the path at a fixed
 * spacing, then places pooled instances at those spots. Each instance is wired back to the station
 * and left inactive for the station to switch on.
 */
using Railways.PathClasses;
using UnityEngine;

namespace Railways.PassengerSystem {
  /// <summary>
  /// Manages spawning Passengers on Station.
  /// </summary>
  public class StationPassengerSpawner {

    Station station;
    Passenger prefab;

    /// <summary>
    /// Positions relative to Station.
    /// </summary>
    public Vector3[] LocalSpawnPositions { get; private set; }

    public Passenger[] PassengersList { get; private set; }

    /// <summary>
    /// Space between two passenger.
    /// </summary>
    public float DistanceBetweenPassengers { get; set; } = 0.6f;

    public StationPassengerSpawner(Station parent, Passenger passengerPrefab) {
      station = parent;
      prefab = passengerPrefab;

      // Array lengths are fixed here, from MaxPassengers at the time the spawner is built.
      LocalSpawnPositions = new Vector3[parent.MaxPassengers];
      PassengersList = new Passenger[parent.MaxPassengers];
    }

    public void CalculatePassengerPositions(Path path, float time, Direction direction) {
      if(path == null) {
        Debug.LogError("Path passed is null. Operation is not successful.");
        return;
      }

      var d = path.GetPathPoints().ConverteTimeToDistance(time);
      // Backward adds the spacing, otherwise it is subtracted: from distance 10 with spacing 0.6,
      // Backward gives 10, 10.6, 11.2 and so on.
      var dir = direction == Direction.Backward ? 1 : -1;

      for(int i = 0; i < LocalSpawnPositions.Length; i++) {
        LocalSpawnPositions[i] = station.transform.InverseTransformPoint(path.GetPointAtDistance(d));
        d += dir * DistanceBetweenPassengers;
      }
    }

    public void SpawnPassengers() {
      for(int i = 0; i < PassengersList.Length; i++) {
        PassengersList[i] = CreatePassenger(LocalSpawnPositions[i]);
      }
    }

    Passenger CreatePassenger(Vector3 position) {
            var passenger = SpawnManager.Spawn(prefab, station.transform);
            passenger.transform.localPosition = position;
      passenger.name = station.ColorType.ToString();
      passenger.SetColor(station.ColorType);
      passenger.AtStation = station;
      passenger.OnLeftStation = station.PassengerLeftStation;
      passenger.OnDead = station.PassengerDied;

      // Kept inactive so Station's coroutine can show passengers one by one.
      passenger.gameObject.SetActive(false);
      return passenger;
    }


  }
}
