/*
 * Spawns vehicles from a random prefab at one end of a path, after a random delay drawn from the
 * time range, and sets each one up before handing it to OnSpawn listeners. The owner must call
 * Start once and then Update every frame. Update adds up frame time and spawns when the total
 * reaches the drawn delay. Each spawn draws a new delay and resets the timer. A non-repeating
 * spawner goes inactive after its first spawn, so with SpawnAtStart set that first spawn is the
 * one made in Start.
 */
using Railways.VehicleClasses;
using System;
using UnityEngine;
using Helper;
using DG.DeInspektor.Attributes;
using Railways.PathClasses;
using Railways.Extra.LayerChanger;


namespace Railways.Extra.ExtraSpawnerSystem
{
    [Serializable]
    public class SpawnObject
    {
        public string name = "Extra";
        public Vehicle[] prefabs;
        public Path path;
        public Direction direction;
        [MinMax(0, 20)] public Helper.Range time;
        public bool repeatingly;

        [Header("Speed Settings")]
        public bool overrideSpeed;
        [Range(0f, 20f)] public float speed;

        [Header("Sorting Settings")]
        public bool useSortingSettings;
        public SortingSettings sortingSettings;


        [Header("Collision Layer Settings")]
        public bool deactivateVehicleDetection;
        public bool overrideLayer;
        [DeLayer] public int layer;

        private float currentTime;
        private float spawnTime;

        public bool SpawnAtStart = true;

        public Action<Vehicle> OnSpawn;

        /// <summary>
        /// Only Update checks this flag, so SpawnNow still spawns after a non-repeating spawner has
        /// gone inactive.
        /// </summary>
        private bool Active { get; set; } = true;

        public void Start()
        {
            if (SpawnAtStart)
            {
                Spawn();
            }
            else
            {
                spawnTime = time.GetRandom();
            }
        }

        public void Update()
        {
            if (!Active)
            {
                return;
            }
            currentTime += Time.deltaTime;
            if (currentTime >= spawnTime)
            {
                Spawn();
            }
        }

        public void SpawnNow()
        {
            Spawn();
        }

        private void Spawn()
        {
            Instantiate();
            spawnTime = time.GetRandom();
            currentTime = 0;
            if (!repeatingly)
            {
                Active = false;
            }
        }

        private void Instantiate()
        {
            // With no prefabs nothing is spawned, but Spawn still draws a new delay and may still
            // deactivate the spawner.
            if (prefabs.Length == 0)
            {
                return;
            }

            Vehicle randomPrefab = ArrayHelper.SelectRandom(prefabs);
            // A null entry in prefabs can be picked like any other, and is skipped here.
            if (randomPrefab)
            {
                Vehicle vehicle = SpawnManager.Spawn(randomPrefab, GetStartingPoint(), GetStartingRotation());
                vehicle.MovementDirection = direction;
                vehicle.CurrentPath = path;
                CheckSpeedSettings(vehicle);
                CheckSortingSettings(vehicle);
                CheckCollisionSettings(vehicle);
                // Invoked last, so listeners get a vehicle whose path, direction, speed, sorting
                // and collision settings are already applied.
                OnSpawn?.Invoke(vehicle);

            }
        }

        private Vector3 GetStartingPoint()
        {
            PathPoints points = path.GetPathPoints();
            // Forward vehicles start at path time 0, and backward ones start at time 1, the far
            // end.
            return points.GetPointAtTime(direction == Direction.Forward ? 0 : 1);
        }

        private Quaternion GetStartingRotation()
        {
            int startTime = direction == Direction.Forward ? 0 : 1;
            Vector3 lookDirection = path.GetPathPoints().GetDirectionAtTime(startTime);
            // The path tangent at the start point is negated for forward travel and kept for
            // backward travel, and LookTowards2D then turns it into a rotation.
            lookDirection *= this.direction == Direction.Forward ? -1 : 1;
            return RotationHelper.LookTowards2D(lookDirection);
        }

        #region Extra
        private void CheckSpeedSettings(Vehicle vehicle)
        {
            if (overrideSpeed)
            {
                vehicle.UpdateSpeed(speed);
            }
        }

        private void CheckSortingSettings(Vehicle vehicle)
        {
            // Sorting and collision overrides go through the vehicle's VehicleLayerChanger, so a
            // vehicle without one keeps its own settings.
            if (useSortingSettings)
            {
                VehicleLayerChanger layerChanger = vehicle.GetComponent<VehicleLayerChanger>();
                if (layerChanger)
                {
                    layerChanger.SetRendingProperties(sortingSettings.sortingLayer, sortingSettings.sortingOrder, sortingSettings.activeShadow);
                }
            }
        }


        private void CheckCollisionSettings(Vehicle vehicle)
        {
            if (overrideLayer)
            {
                VehicleLayerChanger layerChanger = vehicle.GetComponent<VehicleLayerChanger>();
                if (layerChanger)
                {
                    layerChanger.SetCollisionProperties(layer);
                }
            }

            if (deactivateVehicleDetection)
            {
                VehicleDetection detection = vehicle.GetComponent<VehicleDetection>();
                if (detection)
                {
                    detection.enabled = false;
                }
            }
        }
        #endregion
    }
}
