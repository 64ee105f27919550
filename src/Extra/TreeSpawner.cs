/*
 * Holds weighted tree prefabs. Its inspector Spawn button refills every active child
 * TreeSpawnArea, and those areas call GetRandomTree for each tree they place.
 */
using UnityEngine;
using DG.DeInspektor.Attributes;

namespace Railways.Extra
{
    public class TreeSpawner : MonoBehaviour
    {
        /// <summary>
        /// An entry with a weight of 0 is never chosen by the loop in GetRandomTree.
        /// </summary>
        [SerializeField] private SpawnData[] Data;

        [System.Serializable] private struct SpawnData
        {
            public string name;
            public SpriteRenderer Tree;
            [Range(0, 100)] public int Probabilty;
        }

        [DeMethodButton]
        private void Spawn()
        {
            TreeSpawnArea[] areas = GetComponentsInChildren<TreeSpawnArea>();
            foreach (TreeSpawnArea area in areas)
            {
                area.Spawn();
            }
        }

        public SpriteRenderer GetRandomTree()
        {
            int totalProbabilty = CountTotalProbabilty();
            // rand runs from 0 to the total, inclusive. With weights 30 and 70, values 0 to 29
            // pick the first entry, 30 to 99 pick the second, and 100 falls through to Data[0].
            int rand = Random.Range(0, totalProbabilty + 1);
            foreach (SpawnData data in Data)
            {
                rand -= data.Probabilty;
                if (rand < 0)
                {
                    return data.Tree;
                }
            }
            return Data[0].Tree;
        }
        private int CountTotalProbabilty()
        {
            int total = 0;
            foreach (SpawnData data in Data)
            {
                total += data.Probabilty;
            }
            return total;
        }
    }
}
