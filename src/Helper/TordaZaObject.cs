/*
 * Lazily creates one GameObject that survives scene loads and hands it out; if it gets destroyed,
 * the next access makes a new one.
 */
using UnityEngine;

namespace Helper
{
    public static class TordaZaObject
    {
        static GameObject mainObject;

        public static GameObject MainObject
        {
            get
            {
                if (!mainObject)
                {
                    mainObject = new GameObject("TordaZaObject");
                    Object.DontDestroyOnLoad(mainObject);
                }
                return mainObject;
            }
        }
    }
}
