/*
 * Creates components from prefabs and recycles instances whose ISpawnable reports SpawnType.Pooled
 * instead of destroying them. pools maps each pooled prefab's GameObject to its idle, deactivated
 * instances, and prefabOf maps each pooled instance back to its prefab. Despawn reads prefabOf to
 * decide between pooling and Object.Destroy, and Create reads pools before falling back to
 * Instantiate.
 */
using System.Collections.Generic;
using Helper;
using UnityEngine;

namespace Railways
{
    public static class SpawnManager
    {
        /// <summary>
        /// A key appears here only after the first pooled instantiation of that prefab.
        /// </summary>
        static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
        static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

        public static T Spawn<T>(T prefab, Transform parent) where T : Component
        {
            // Parent-only spawns keep the prefab's local position and rotation under the new
            // parent, on both the reuse path and the Instantiate path.
            return Create(prefab, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Spawn<T>(T prefab, Vector3 position) where T : Component
        {
            return Create(prefab, null, true, position, Quaternion.identity);
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
        {
            return Create(prefab, null, true, position, rotation);
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent) where T : Component
        {
            return Create(prefab, parent, true, position, rotation);
        }

        public static T SpawnAndDespawnAfter<T>(T prefab, Transform parent, float seconds) where T : Component
        {
            T obj = Spawn(prefab, parent);
            Despawn(obj, seconds);
            return obj;
        }

        public static void Despawn<T>(T obj, float delay = 0) where T : Component
        {
            if (delay > 0)
            {
                // The delayed call comes back through the undelayed path, so an object destroyed
                // during the wait is skipped by the check below.
                CoroutinedFunctions.WaitFor(delay, () => Despawn(obj));
                return;
            }
            if (!obj)
                return;

            GameObject go = obj.gameObject;
            if (prefabOf.TryGetValue(go, out GameObject prefab))
            {
                go.SetActive(false);
                // This check keeps a double Despawn from pooling one instance twice, which would
                // let two later spawns receive the same object.
                if (!pools[prefab].Contains(go))
                    pools[prefab].Add(go);
            }
            else
            {
                Object.Destroy(go);
            }
        }

        static T Create<T>(T prefab, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Component
        {
            GameObject key = prefab.gameObject;
            if (pools.TryGetValue(key, out List<GameObject> pool))
            {
                // Instances destroyed by other code are dropped before one is picked.
                pool.RemoveAll(o => !o);
                if (pool.Count > 0)
                {
                    // Takes the most recently despawned instance first.
                    GameObject go = pool[pool.Count - 1];
                    pool.RemoveAt(pool.Count - 1);

                    Transform t = go.transform;
                    // The parent is set before positioning, so the values below land in world or
                    // local space as requested.
                    t.SetParent(parent);
                    if (place)
                    {
                        t.position = position;
                        t.rotation = rotation;
                    }
                    else
                    {
                        t.localPosition = prefab.transform.localPosition;
                        t.localRotation = prefab.transform.localRotation;
                    }
                    go.SetActive(true);
                    // A reused instance does not run Awake again; only its enable callbacks fire
                    // on activation.
                    return go.GetComponent<T>();
                }
            }

            T obj = place ? Object.Instantiate(prefab, position, rotation, parent) : Object.Instantiate(prefab, parent);
            ISpawnable spawnable = obj.GetComponent<ISpawnable>();
            // Pooling is decided by the fresh instance's ISpawnable, so a prefab without one is
            // never pooled.
            if (spawnable != null && spawnable.Spawning == SpawnType.Pooled)
            {
                // The keys are copied first because removing entries while enumerating a
                // Dictionary throws; this purge of destroyed instances runs on every pooled
                // instantiation.
                foreach (GameObject old in new List<GameObject>(prefabOf.Keys))
                    if (!old)
                        prefabOf.Remove(old);

                prefabOf[obj.gameObject] = key;
                // pool is null only when the lookup above missed, so an existing list is kept.
                if (pool == null)
                    pools[key] = new List<GameObject>();
            }
            return obj;
        }
    }
}
