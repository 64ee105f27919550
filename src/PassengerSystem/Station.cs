/*
 * A station is a row of same-colored passengers set beside a path, with an edge collider used to
 * detect overlap during placement. MoveStationTo positions the station and lays out passenger
 * spots. SpawnPassengers then creates the passengers and activates them one at a time.
 * PassengersCount falls as passengers board, die or are despawned. At zero, OnStationEmpty
 * disables the collider and lets listeners move or clean up.
 */
using Railways.PathClasses;
using UnityEngine;
using System;
using System.Collections;

using DG.DeInspektor.Attributes;

namespace Railways.PassengerSystem {
  public class Station : MonoBehaviour {

    [SerializeField] Passenger passengerPrefab;

    [SerializeField] LayerMask mask;
    [SerializeField, Range(0, 2)] float distanceFromPath = 1;
    [SerializeField, Range(0, 5)] float distanceBetweenPassenger = 0.6f;
    [SerializeField, Range(0, 1)] float PassengerEntryDelay = 0.1f;

    public Path Path { get; private set; }
    public GameColorType.ColorType ColorType { get; set; }

    public VerticalDirection SpawnVerticalDirection { get; set; }
    public Direction SpawnPassengerInDirection { get; set; }

    /// <summary>
    /// Max Passengers to Spawn
    /// </summary>
    public int MaxPassengers { get; set; } = 5;

    /// <summary>
    /// Passengers currently on the station.
    /// </summary>
    public int PassengersCount { get; private set; }

    StationPassengerSpawner passengerSpawner;
    StationEdgeCollider stationCollider;

    void Awake() {
      OnPassengersSpawn += () => stationCollider.EnableEdgeCollider();
      OnStationEmpty += () => stationCollider.DisableEdgeCollider();
    }

    public bool IsOverlapingAnything => stationCollider.IsOverlapingAnything;

    public Action OnPassengerEnter { get; set; }
    public Action OnPassengerLeave { get; set; }

    public Action OnPassengersSpawn { get; set; }

    public Action OnStationEmpty { get; set; }

    /// <summary>
    /// Order matters: spots are stored in station-local space at the on-path position and the
    /// collider is built from them. Only then is the whole station shifted sideways, carrying spots
    /// and collider together.
    /// </summary>
    public void MoveStationTo(Path path, float time) {
      InitilizeEssentials();
      SetStationPosition(path, time);
      passengerSpawner.CalculatePassengerPositions(path, time, SpawnPassengerInDirection);
      stationCollider.SetColliderFrom(passengerSpawner.LocalSpawnPositions);
      OffsetStation(path, time);
    }

    void InitilizeEssentials() {
      if(passengerSpawner == null) {
        passengerSpawner = new StationPassengerSpawner(this, passengerPrefab);
        passengerSpawner.DistanceBetweenPassengers = distanceBetweenPassenger;
      }
      if(stationCollider == null) {
        stationCollider = new StationEdgeCollider(this, mask);
      }
    }

    void SetStationPosition(Path path, float time) {
      transform.position = path.GetPathPoints().GetPointAtTime(time);
    }

    /// <summary>
    /// Takes the distance off the path.
    /// Should be used after finalizing the position.
    /// </summary>
    void OffsetStation(Path path, float time) {
      Vector3 perpendicular = Vector2.Perpendicular(path.GetPathPoints().GetDirectionAtTime(time));
      // Vector2.Perpendicular turns the direction 90° counterclockwise; Top moves that way by
      // distanceFromPath, any other side moves the opposite way.
      var dir = SpawnVerticalDirection == VerticalDirection.Top ? 1 : -1;
      transform.position += perpendicular * dir * distanceFromPath;
    }

    public void UpdatePath(Path path) {
      Path = path;
    }

    public void SpawnPassengers() {
      passengerSpawner.SpawnPassengers();
      StartCoroutine(TogglePassengerOnWithPause());
      // The count is set to the full row at once, while the coroutine is still activating
      // passengers.
      PassengersCount = passengerSpawner.PassengersList.Length;
      OnPassengersSpawn?.Invoke();
    }

    /// <summary>
    /// Toggles Passenger. Passengers are added one by one with a pause.
    /// </summary>
    IEnumerator TogglePassengerOnWithPause() {
      foreach(var p in passengerSpawner.PassengersList) {
        p.gameObject.SetActive(true);
        OnPassengerEnter?.Invoke();
        yield return new WaitForSeconds(PassengerEntryDelay);
      }
    }

    void DecrementPassengerCount() {
      PassengersCount--;
      // Only the step that reaches exactly zero raises the event.
      if(PassengersCount == 0) {
        OnStationEmpty?.Invoke();
      }
    }

    public void PassengerLeftStation() {
      DecrementPassengerCount();
      OnPassengerLeave?.Invoke();
    }

    /// <summary>
    /// Only lowers the count; OnPassengerLeave is not raised for deaths.
    /// </summary>
    public void PassengerDied(Passenger passenger) {
      DecrementPassengerCount();
    }

    /// <summary>
    /// Skips inactive entries. Each despawned passenger counts as leaving, so the last one can
    /// raise OnStationEmpty.
    /// </summary>
    public void DespawnAllPassengers() {
      for(int i = 0; i < passengerSpawner.PassengersList.Length; i++) {
        if(passengerSpawner.PassengersList[i].gameObject.activeSelf) {
          SpawnManager.Despawn(passengerSpawner.PassengersList[i]);
          PassengerLeftStation();
        }
      }

    }
  }
}
