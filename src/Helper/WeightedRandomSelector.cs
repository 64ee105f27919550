using UnityEngine;

namespace Helper
{
    public class WeightedRandomSelector<T>
    {
        readonly T[] items;
        readonly int[] weights;
        readonly int totalWeight;

        public WeightedRandomSelector(T[] items, int weight)
        {
            this.items = items;
            weights = new int[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                weights[i] = weight;
                totalWeight += weight;
            }
        }

        public T Select()
        {
            int pick = Random.Range(0, totalWeight);
            for (int i = 0; i < items.Length; i++)
            {
                pick -= weights[i];
                if (pick < 0) return items[i];
            }
            return default;
        }
    }
}
