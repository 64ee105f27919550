/*
 * Keeps one live component per type T: the first to Awake becomes Instance, and later copies
 * destroy their whole GameObject.
 */
using UnityEngine;

namespace Helper
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance => instance ? instance : null;

        protected virtual void Awake()
        {
            if (instance && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this as T;
        }
    }
}
