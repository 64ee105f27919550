/*
 * Per-level MonoBehaviour that forwards the current level's start and end to Analytics, along with
 * a per-level attempt count. On Start it subscribes to the LevelManager's level-over event and
 * records the start. Recording the start increments the try count for that level and saves the
 * whole dictionary locally. A win reports stars, elapsed time and tries; any other result is
 * reported as a failure with its reason.
 */
using System.Collections.Generic;
using UnityEngine;
using Railways.SaveSystem;

namespace Railways.SDK
{
    public class LevelAnalytics : MonoBehaviour
    {
        private void Start()
        {
            if (LevelManager.Instance)
            {
                LevelManager.Instance.OnLevelOver += LevelOver;
                LevelStarted();
            }
        }

        public int CurrentLevelNumber
        {
            get
            {
                // Level numbers are one-based, so scene index 0 is reported as level 1.
                return SceneLoader.CurrentLevelIndex + 1;
            }
        }

        /// <summary>
        /// Key : Level Number
        /// Value : Try Count
        /// </summary>
        private static Dictionary<int, int> LevelTriesDictionary { get; set; }
        /// <summary>
        /// After LevelStarted, this includes the current attempt. On the third attempt it returns
        /// 3.
        /// </summary>
        private int CurrentLevelTryCount
        {
            get
            {
                LoadLevelTriesDictionary();
                if (!LevelTriesDictionary.ContainsKey(CurrentLevelNumber))
                {
                    return 0;
                }
                return LevelTriesDictionary[CurrentLevelNumber];
            }
        }

        private void LevelStarted()
        {
            Analytics.LevelOpened(CurrentLevelNumber);
            IncrementCurrentLevelTryCount();
        }

        private void LevelOver(LevelResult result)
        {
            if(result == LevelResult.Win)
            {
                LevelSuccessfullyCompleted();
            }
            else
            {
                LevelFailed(result);
            }
        }


        private void LevelSuccessfullyCompleted()
        {
            // Requires TimedModeProgressManager and TimedModeLevelTimer instances to exist
            // whenever a win is reported.
            Analytics.LevelCompleted(CurrentLevelNumber, TimedModeProgressManager.Instance.StarCount,
                    TimedModeLevelTimer.Instance.CurrentTime, CurrentLevelTryCount);
        }

        private void LevelFailed(LevelResult result)
        {
            Analytics.LevelFailed(CurrentLevelNumber, result);
        }

        private void IncrementCurrentLevelTryCount()
        {
            LoadLevelTriesDictionary();
            int levelNumber = CurrentLevelNumber;

            if (LevelTriesDictionary.ContainsKey(levelNumber))
            {
                LevelTriesDictionary[levelNumber]++;
            }
            else
            {
                LevelTriesDictionary.Add(levelNumber, 1);
            }

            SaveManager.SaveLocal(SC_LEVEL_TRY_DICT, LevelTriesDictionary);


        }

        private const string SC_LEVEL_TRY_DICT = "leveltries";

        private void LoadLevelTriesDictionary()
        {
            // The dictionary is static. It is loaded from local storage only once and then shared
            // by every LevelAnalytics instance across scenes.
            if(LevelTriesDictionary == null)
            {
                LevelTriesDictionary = SaveManager.LoadLocal(SC_LEVEL_TRY_DICT, new Dictionary<int, int>());
            }
        }

    }
}
