/*
 * Spawns a tutorial station of a configured color, places it on the first configured path, and
 * moves it between the two configured paths each time it empties. Placing a station sets its spawn
 * side, moves it to the SpawnPosition fraction along the path, updates its path, and spawns
 * passengers.
 */
using UnityEngine;
using System;
using Railways.PassengerSystem;
using Helper;

namespace Railways.TutorialSystem
{
    public class TutorialStationSpawner : MonoBehaviour
    {
        [SerializeField]
        private Station stationPrefab;

        [SerializeField]
        private GameColorType.ColorType colorType;

        [Range(0f, 1f)]
        [SerializeField]
        private float SpawnPosition = 0.5f;

        [Header("Path Settings")]
        [SerializeField]
        private PathStationSpawnSetting firstPath;
        [SerializeField]
        private PathStationSpawnSetting secondPath;

        public Station SpawnStationOnPath()
        {
            return SpawnStation();
        }

        private Station SpawnStation()
        {
            Station station = CreateStationObject();

            // Without a first path setting, the station is returned without being placed or given
            // passengers.
            if (firstPath)
            {
                PlaceStationAsPathSettings(station, firstPath);
            }

            return station;
        }

        private Station CreateStationObject()
        {
            Station station = SpawnManager.Spawn(stationPrefab, transform);
            station.ColorType = colorType;
            station.name = colorType.ToString() + " Station";

            //Pick up the next path when station is empty
            station.OnStationEmpty += () => StationEmpty(station);

            return station;
        }

        private void StationEmpty(Station station)
        {
            // A station on the first path moves to the second, and a station on any other path
            // goes back to the first. If the chosen setting is missing, the station stays where it
            // is.
            PathStationSpawnSetting next_settings = (station.Path == firstPath.GetPath()) ? secondPath : firstPath;

            if (next_settings)
            {
                PlaceStationAsPathSettings(station, next_settings);
            }
        }

        private void PlaceStationAsPathSettings(Station station, PathStationSpawnSetting pathSetting)
        {
            station.SpawnVerticalDirection = pathSetting.SpawnSide;
            station.MoveStationTo(pathSetting.GetPath(), SpawnPosition);
            station.UpdatePath(pathSetting.GetPath());
            station.SpawnPassengers();
        }
    }
}
