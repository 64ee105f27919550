namespace Helper
{
    // The caller gives every item the same weight, so the pick is uniform.
    public class WeightedRandomSelector<T>
    {
        readonly T[] items;

        public WeightedRandomSelector(T[] items, int weight)
        {
            this.items = items;
        }

        public T Select() => ArrayHelper.SelectRandom(items);
    }
}
