/*
 * Finds or adds a T component on TordaZaObject.MainObject and caches it; it is fetched again if
 * the cached one is destroyed, since the bool test is false then.
 */
using UnityEngine;

namespace Helper
{
    public static class AutoInstanstiate<T> where T : Component
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (!instance)
                {
                    instance = TordaZaObject.MainObject.GetComponent<T>();
                    if (!instance) instance = TordaZaObject.MainObject.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}
