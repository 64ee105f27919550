// Stand-in for CloudOnce's cloud variables (not the real plug-in): values kept in memory, saved to a local file by Cloud.Storage.Save().
using CloudOnce.Internal;

namespace CloudOnce.Internal
{
    public abstract class PersistentValue<T>
    {
        public string Key { get; }
        protected readonly T defaultValue;

        protected PersistentValue(string key, PersistenceType persistenceType, T value)
        {
            Key = key;
            defaultValue = value;
        }

        public abstract T Value { get; set; }
    }
}

namespace CloudOnce.CloudPrefs
{
    public sealed class CloudInt : PersistentValue<int>
    {
        public CloudInt(string key, PersistenceType persistenceType, int value = 0) : base(key, persistenceType, value) { }

        public override int Value
        {
            get => LocalCloudStorage.Values.TryGetValue(Key, out int v) ? v : defaultValue;
            set => LocalCloudStorage.Values[Key] = value;
        }
    }
}
