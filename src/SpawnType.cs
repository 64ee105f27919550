/*
 * Tells SpawnManager whether to destroy an instance on despawn or pool it.
 */
namespace Railways
{
    public enum SpawnType { Runtime, Pooled }
}
