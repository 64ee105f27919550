/*
 * Creates every station at start and keeps each in play by re-placing it whenever it empties.
 * Station types from the inspector give a color and a count. Each station is pooled under this
 * object, subscribed to its own OnStationEmpty, and queued with a PlaceStation helper that is
 * advanced from FixedUpdate. BlockStationSpawn stops re-placement for a color, so its stations
 * stay where they emptied.
 */
using Helper;
using Railways.PathClasses;
using System;
using System.Collections.Generic;
using UnityEngine;

using DG.DeInspektor.Attributes;

namespace Railways.PassengerSystem
{
    public class StationSpawner : Singleton<StationSpawner>
    {

        [SerializeField] private PathStationSpawnSetting[] spawnPaths;

        [SerializeField] StationType[] stationTypes;

        [SerializeField] Station stationPrefab;

        [Header("Passengers Setting")]
        [SerializeField] Helper.RangeInt passengersOnStation = new Helper.RangeInt { Minimum = 5, Maximum = 6 };

        [SerializeField] Direction spawnDirection;



        public Action<Station> OnStationSpawned { get; set; }
        public Action<Station> OnStationMoved { get; set; }


        private PlaceStation stationPlacer;

        HashSet<GameColorType.ColorType> blockStations = new HashSet<GameColorType.ColorType>();

        [System.Serializable]
        struct StationType
        {
            [HideInInspector] public string name;
            public bool Active;
            public GameColorType.ColorType color;
            public int count;
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset; it fills the types
        /// and the scene's spawn paths.
        /// </summary>
        void Reset()
        {
            GetAllColors();
            GetAllPathSettings();
        }

        void GetAllColors()
        {
            string[] names = Enum.GetNames(typeof(GameColorType.ColorType));
            // Takes every enum name except the first and last and casts i + 1 back to the enum.
            // Name and value therefore match only when the values run 0, 1, 2 in declaration
            // order.
            stationTypes = new StationType[names.Length - 2];
            for (int i = 0; i < stationTypes.Length; i++)
            {
                stationTypes[i].name = names[i + 1];
                stationTypes[i].color = (GameColorType.ColorType)(i + 1);
                stationTypes[i].count = 1;
                stationTypes[i].Active = true;
            }
        }

        void GetAllPathSettings()
        {
            spawnPaths = FindObjectsOfType<PathStationSpawnSetting>();
        }

        void Start()
        {
            stationPlacer = new PlaceStation(spawnPaths, spawnDirection, passengersOnStation);
            SpawnAllStations();
        }

        void FixedUpdate()
        {
            stationPlacer.FixedUpdate();
        }

        void SpawnAllStations()
        {
            foreach (var st in stationTypes)
            {
                if (st.Active)
                {
                    for (int i = 0; i < st.count; i++)
                    {
                        SpawnStation(st.color);
                    }
                }
            }
        }

        void SpawnStation(GameColorType.ColorType colorType)
        {
            var station = CreateStationObject(colorType);
            PlaceStation(station);
            // Raised while the station is only queued; its position and passengers come in a later
            // FixedUpdate.
            OnStationSpawned?.Invoke(station);
        }

        Station CreateStationObject(GameColorType.ColorType colorType)
        {
            var station = SpawnManager.Spawn(stationPrefab, transform);
            station.ColorType = colorType;
            station.name = colorType.ToString() + " Station";
            // The closure captures this station so the shared handler knows which one emptied.
            station.OnStationEmpty += () => StationEmpty(station);
            return station;
        }

        void PlaceStation(Station station)
        {
            stationPlacer.AddPlaceStationRequest(station);
        }

        void StationEmpty(Station station)
        {
            MoveStationToNewLocation(station);
        }

        void MoveStationToNewLocation(Station station)
        {
            // A blocked color is not queued again, and OnStationMoved is not raised.
            if (!blockStations.Contains(station.ColorType))
            {
                PlaceStation(station);
                OnStationMoved?.Invoke(station);
            };
        }

        public void BlockStationSpawn(GameColorType color)
        {
            blockStations.Add(color.MyColorType);
        }

        /// <summary>
        /// Despawns each station's active passengers, not the stations. A station reaching zero
        /// raises OnStationEmpty and is queued again.
        /// </summary>
        void DespawnAllStations()
        {
            var stations = GetComponentsInChildren<Station>();
            foreach (Station st in stations)
            {
                st.DespawnAllPassengers();
            }
        }

        /// <summary>
        /// Play-mode test button: repeats the despawn 1000 times. It logs the first station found
        /// overlapping along with its round, or a message if none overlaps.
        /// </summary>
        [DeMethodButton(mode = DeButtonMode.OnlyInPlayMode)]
        void Despawn1000Times()
        {
            var stations = GetComponentsInChildren<Station>();
            for (int i = 0; i < 1000; i++)
            {
                DespawnAllStations();
                for (int j = 0; j < stations.Length; j++)
                {
                    if (stations[j].IsOverlapingAnything)
                    {
                        Debug.Log($"Station ({stations[j].gameObject.name}) overlapping on {i + 1}th try.");
                        return;
                    }
                }
            }
            Debug.Log("No Problem found.");
        }
    }
}
