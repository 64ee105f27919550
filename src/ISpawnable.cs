/*
 * Exposes an object's SpawnType through a read-only Spawning property.
 */
namespace Railways
{
    public interface ISpawnable
    {
        SpawnType Spawning { get; }
    }
}
