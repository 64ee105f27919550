/*
 * Spreads scene activation across frames: Awake deactivates every object in enableList and
 * enableOnComplete, then a coroutine reactivates one list per frame and reports Progress as it
 * goes. After the last list it waits until the static AllowAutoComplete is true, then activates
 * enableOnComplete and raises OnAllLoaded.
 */
using Helper;
using System;
using System.Collections;
using UnityEngine;

namespace Railways
{
    public class SlowEnabler : Singleton<SlowEnabler>
    {
        [Serializable]
        class EnableItemList
        {
            public string name;
            public GameObject[] array;
        }

        [SerializeField] EnableItemList[] enableList = null;
        [SerializeField] EnableItemList enableOnComplete = null;

        /// <summary>
        /// Cached yield instructions, reused at every step instead of allocating a new one each
        /// frame.
        /// </summary>
        readonly WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
        /// <summary>
        /// The lambda reads the static flag each frame, so setting AllowAutoComplete false before
        /// the lists finish holds the final step until it is set true again.
        /// </summary>
        readonly WaitUntil waitUntil = new WaitUntil(() => { return AllowAutoComplete; });

        public static bool AllowAutoComplete { get; set; } = true;

        public float Progress { get; private set; }
        public Action OnAllLoaded { get; set; }

        GameObject GetGameobjectFromList(int listIndex, int gameObjectArrayIndex)
        {
            return enableList[listIndex].array[gameObjectArrayIndex];
        }

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < enableList.Length; ++i)
            {
                for (int j = 0; j < enableList[i].array.Length; ++j)
                {
                    GetGameobjectFromList(i, j).SetActive(false);
                }
            }

            for (int j = 0; j < enableOnComplete.array.Length; ++j)
            {
                enableOnComplete.array[j].SetActive(false);
            }

            StartCoroutine(ActivateAll());
        }

        IEnumerator ActivateAll()
        {
            for (int i = 0; i < enableList.Length; ++i)
            {
                for (int j = 0; j < enableList[i].array.Length; ++j)
                {
                    GetGameobjectFromList(i, j).SetActive(true);
                }

                // Fraction of lists activated: with 4 lists it reads 0.25, 0.5, 0.75, then 1. With
                // no lists the loop is skipped and Progress stays 0.
                Progress = (i + 1) / (float)enableList.Length;

                yield return endOfFrame;
            }

            yield return waitUntil;

            for (int j = 0; j < enableOnComplete.array.Length; ++j)
            {
                enableOnComplete.array[j].SetActive(true);
            }

            OnAllLoaded?.Invoke();
        }
    }
}
