/*
 * Start attaches a relay to each configured spawn object before starting it, so every vehicle it
 * spawns is passed on through OnVehicleSpawn; Update updates each object every frame.
 */
using System;
using Railways.Extra.ExtraSpawnerSystem;
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways
{
    public class ExtraSpawner : MonoBehaviour
    {
        [SerializeField] SpawnObject[] spawnObjects = new SpawnObject[0];

        public Action<Vehicle> OnVehicleSpawn { get; set; }

        void Start()
        {
            foreach (SpawnObject spawnObject in spawnObjects)
            {
                // Hooking the relay before spawnObject.Start means a vehicle spawned during Start
                // is relayed too; the ?. operator skips the call when nobody listens.
                spawnObject.OnSpawn += v => OnVehicleSpawn?.Invoke(v);
                spawnObject.Start();
            }
        }

        void Update()
        {
            foreach (SpawnObject spawnObject in spawnObjects)
                spawnObject.Update();
        }
    }
}
