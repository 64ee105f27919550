/*
 * Starts one coroutine per configured entry. Each coroutine waits the entry's delay, then spawns
 * its train at one end of its path through SpawnManager. In infinity mode it keeps respawning
 * after each interval once the start point is clear. Spawning stops when a LevelManager exists and
 * its level is no longer active.
 */
using System;
using System.Collections;
using Helper;
using Railways.PathClasses;
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;
using UnityEngine;

namespace Railways
{
    public class TrainSpawner : MonoBehaviour
    {
        [Serializable]
        public class SpawnEntry
        {
            public Train train;
            public Path path;
            public Direction direction;
            public float delay;
        }

        [SerializeField] SpawnEntry[] trains = new SpawnEntry[0];
        [SerializeField] float infinityModeInterval = 20f;
        [SerializeField] LayerMask vehicleMask;
        [SerializeField] float spawnClearRadius = 0.5f;

        public Action<Vehicle> OnSpawn { get; set; }
        public bool OnInfinityMode { get; set; }

        void Start()
        {
            foreach (SpawnEntry entry in trains)
                StartCoroutine(SpawnRoutine(entry));
        }

        IEnumerator SpawnRoutine(SpawnEntry entry)
        {
            yield return new WaitForSeconds(entry.delay);
            while (!LevelManager.Instance || LevelManager.Instance.LevelActive)
            {
                Spawn(entry);
                // Read after each spawn, so turning infinity mode on later does not revive a
                // coroutine that has already ended.
                if (!OnInfinityMode)
                    yield break;
                yield return new WaitForSeconds(infinityModeInterval);
                Vector3 start = entry.path.GetPathPoints().GetPointAtTime(StartTime(entry));
                // Waits until no collider on vehicleMask overlaps a circle of spawnClearRadius
                // around the start point, so a new train is not placed on top of another.
                yield return new WaitUntil(() => !Physics2D.OverlapCircle(start, spawnClearRadius, vehicleMask));
            }
        }

        /// <summary>
        /// Forward trains start at path time 0 and backward trains at 1.
        /// </summary>
        static int StartTime(SpawnEntry entry) => entry.direction == Direction.Forward ? 0 : 1;

        void Spawn(SpawnEntry entry)
        {
            int time = StartTime(entry);
            PathPoints points = entry.path.GetPathPoints();
            Vector3 direction = points.GetDirectionAtTime(time);
            Quaternion rotation = RotationHelper.LookTowards2D(entry.direction == Direction.Forward ? -direction : direction);

            Vehicle vehicle = SpawnManager.Spawn(entry.train, points.GetPointAtTime(time), rotation);
            // Direction and path are set after every spawn, so a pooled train reused here is
            // rebound to this entry.
            vehicle.MovementDirection = entry.direction;
            vehicle.CurrentPath = entry.path;
            OnSpawn?.Invoke(vehicle);
        }
    }
}
