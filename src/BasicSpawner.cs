/*
 * Gives scene-wide static access to the debris and path-connector prefabs set on the level's
 * BasicSpawner, read through its singleton Instance.
 */
using Helper;
using Railways.Effects;
using Railways.PathConnectorClasses;
using UnityEngine;

namespace Railways
{
    public class BasicSpawner : Singleton<BasicSpawner>
    {
        [SerializeField] DebrisEffect debrisPrefab;
        [SerializeField] PathConnector pathConnectorPrefab;

        public static DebrisEffect DebrisPrefab => Instance.debrisPrefab;
        public static PathConnector PathConnectorPrefab => Instance.pathConnectorPrefab;
    }
}
