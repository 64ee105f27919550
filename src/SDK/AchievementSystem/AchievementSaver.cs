/*
 * Debounces cloud saves for achievement counters. Save marks a request and starts a countdown, and
 * Update calls SaveManager.SaveToCloud once the delay has elapsed. Requests that arrive while one
 * is pending are dropped, so several saves within the delay collapse into a single upload. The
 * first instance survives scene loads and serves as the shared entry point.
 */
using UnityEngine;
using Railways.SaveSystem;

namespace Railways.SDK.AchievementSystem
{
    public class AchievementSaver : MonoBehaviour
    {
        #region Save 
        public static bool SaveRequested { get; private set; }
        public static AchievementSaver Instance { get; private set; }

        [SerializeField] float delayAfterSaveRequest = 1f;
        float Timer;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                transform.SetParent(null);
                DontDestroyOnLoad(this);
            }
            else
            {
                Destroy(this);
            }
        }

        /// <summary>
        /// Does nothing when no instance exists yet, so requests made before Awake are lost.
        /// </summary>
        public static void Save()
        {
            if (SaveRequested)
            {
                return;
            }
            if (Instance)
            {
                Instance.SaveToCloud();
            }
        }

        private void SaveToCloud()
        {
            SaveRequested = true;
            Timer = Instance.delayAfterSaveRequest;
        }

        private void Update()
        {
            if (SaveRequested && Timer > 0)
            {
                Timer -= Time.deltaTime;
                if (Timer <= 0)
                {
                    // Setting the timer to -1 keeps the countdown idle until the next request.
                    SaveRequested = false;
                    Timer = -1;
                    SaveManager.SaveToCloud();
                }
            }
        }
        #endregion
    }
}
