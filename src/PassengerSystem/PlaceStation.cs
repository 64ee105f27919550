/*
 * Queues stations and places at most one per FixedUpdate, trying random spots until one does not
 * overlap. Each try picks a weighted random path, a passenger count and a start time inside that
 * path's adjusted limits. It then moves the station there and asks its collider about overlap.
 */
using Helper;
using Railways.PathClasses;
using UnityEngine;
using System.Collections.Generic;

namespace Railways.PassengerSystem {
  /// <summary>
  /// Used to find a suffiecient spot for Stations.
  /// </summary>
  internal class PlaceStation {

    private const int MaxNullifyAvoidPath = 500;

    readonly WeightedRandomSelector<PathStationSpawnSetting> randomPath;
    readonly Direction spawnDirection;
    readonly Helper.RangeInt passengerCount;

    readonly Queue<Station> placeStationRequestQueue = new Queue<Station>(10);

    const int MaxPlaceAnywhere = 1000;

    readonly int pathCount;

    public PlaceStation(PathStationSpawnSetting[] settings, Direction spawnDirection, Helper.RangeInt passengerCount) {
      randomPath = new WeightedRandomSelector<PathStationSpawnSetting>(settings, 1);
      this.spawnDirection = spawnDirection;
      this.passengerCount = passengerCount;

      this.pathCount = settings.Length;
    }

    public void AddPlaceStationRequest(Station station) {
      placeStationRequestQueue.Enqueue(station);
    }

    public void FixedUpdate() {
      if(placeStationRequestQueue.Count > 0) {
        Place(placeStationRequestQueue.Dequeue());
      }
    }


    void Place(Station station) {
      // The first 500 tries avoid the station's current path, so a moved station goes elsewhere.
      // After 1000 tries the spot is taken even if it overlaps, so the loop always ends. On a
      // first placement Path is still unset, so nothing is avoided.
      var avoidNullifyCount = 0;
      var avoidPath = station.Path;
      while(true) {

        // small data set avoid nullify
        // not gaurantee of dire cases
        if(avoidNullifyCount >= MaxNullifyAvoidPath)
          avoidPath = null;

        var area = GetRandomArea(avoidPath);
        station.MaxPassengers = area.passengerCount;
        station.SpawnVerticalDirection = area.pathSettings.SpawnSide;
        station.SpawnPassengerInDirection = spawnDirection;
        station.MoveStationTo(area.pathSettings.GetPath(), area.stationStartPercent);

        // if doesn't overlap, Place!
        // main gaurantee that there is no other way to solve.
        if(!station.IsOverlapingAnything || avoidNullifyCount >= MaxPlaceAnywhere) {
          // Path is recorded and passengers spawned only for the accepted spot; rejected tries
          // only moved the station.
          station.UpdatePath(area.pathSettings.GetPath());
          station.SpawnPassengers();
          break;
        }
        avoidNullifyCount++;
      }
    }

    /// We can Select Random Path using Weighted Random Selector
    /// Then we can select random point between its limits
    StationArea GetRandomArea(Path avoidPath = null) {
      var count = passengerCount.GetRandom();
      PathStationSpawnSetting path;
      // With a single path the reroll is skipped, since avoiding that path would loop forever.
      do {
        path = randomPath.Select();
      } while(pathCount >= 2 && path.GetPath() == avoidPath);

      // The same random count trims the limits and becomes MaxPassengers, so the chosen start
      // leaves room for that row.
      var limits = path.AdjustedLimits(count, spawnDirection);
      var startPercentage = limits.GetRandom();
      return new StationArea { pathSettings = path, stationStartPercent = startPercentage, passengerCount = count };
    }

    struct StationArea {
      public PathStationSpawnSetting pathSettings;
      public Station station;
      public float stationStartPercent;
      public int passengerCount;

    }
  }
}
