/*
 * Generic singleton base for achievement watchers. The first instance of each T becomes
 * ActiveInstance, detaches to the scene root and persists across scene loads, while any later
 * instance destroys its whole GameObject.
 */
using UnityEngine;

namespace Railways.SDK.AchievementSystem
{
    public class AchievementWatcherBase<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T ActiveInstance { get; private set; }

        private void Awake()
        {
            MakeSureOnlyOnceInstanceIsActive();
        }

        private void MakeSureOnlyOnceInstanceIsActive()
        {
            if (ActiveInstance != null && ActiveInstance != (this as T))
            {
                Destroy(gameObject);
            }
            else
            {
                ActiveInstance = this as T;
                transform.SetParent(null);
                DontDestroyOnLoad(this);
            }
        }
    }
}
