/*
 * Keeps a persistent running total of passengers collected and unlocks passenger achievements at
 * 100, 1000 and 5000. After each level ends, the score from whichever mode manager is present is
 * added to the total. The total is then saved locally, a delayed cloud save is requested through
 * AchievementSaver, and the thresholds are checked. The total is reloaded whenever a cloud save
 * file arrives.
 */
using UnityEngine;
using CloudOnce;
using Railways.SaveSystem;
using Railways.GameplayModes;

namespace Railways.SDK.AchievementSystem
{
    public class PassengerCollectedAchievementWatcher : AchievementWatcherBase<PassengerCollectedAchievementWatcher>
    {
        public const int PassengerCount_1 = 100;
        public const int PassengerCount_2 = 1000;
        public const int PassengerCount_3 = 5000;

        public int TotalPassengerCollected { get; private set; }

        const string SaveCode = "passengerCollected";
        void Save()
        {
            // Saving locally here and leaving the upload to AchievementSaver lets several counters
            // that change at the same level end share one cloud save.
            SaveManager.Save(SaveCode, TotalPassengerCollected, PersistenceType.Highest, false);
            AchievementSaver.Save();
        }

        void Retrieve()
        {
            TotalPassengerCollected = SaveManager.Load(SaveCode, PersistenceType.Highest);
            GameDebug.Log(string.Format("Passenger Collected = {0}", TotalPassengerCollected));
        }

        private void Start()
        {
            if (ActiveInstance != this)
            {
                return;
            }

            Retrieve();
            // Stays subscribed, so the in-memory total is replaced by the loaded value whenever
            // new cloud data arrives.
            SaveManager.OnCloudSaveFileLoaded += Retrieve;
            CheckIfAnyAchievementUnlocked();
            LevelManager.OnLevelOverPersistent += LevelOver;
        }

        private void LevelOver(LevelResult result)
        {
            // Timed mode is checked first. If neither manager instance exists, the unchanged total
            // is still saved and rechecked.
            if (TimedModeProgressManager.Instance)
            {
                TotalPassengerCollected += TimedModeProgressManager.Instance.Score;
            }
            else if (EndlessModeLevelManager.Instance)
            {
                TotalPassengerCollected += EndlessModeLevelManager.Instance.Score;
            }
            Save();
            CheckIfAnyAchievementUnlocked();
        }

        void CheckIfAnyAchievementUnlocked()
        {
            if (TotalPassengerCollected >= PassengerCount_1)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.CollectPassenger1);
            }
            if (TotalPassengerCollected >= PassengerCount_2)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.CollectPassenger2);
            }
            if (TotalPassengerCollected >= PassengerCount_3)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.CollectPassenger3);
            }
        }

        /// <summary>
        /// Editor context-menu helper that adds 100 passengers, then checks the tiers before
        /// saving.
        /// </summary>
        [ContextMenu("Cheat Get 100 Passengers")]
        private void Cheat()
        {
            TotalPassengerCollected += PassengerCount_1;
            CheckIfAnyAchievementUnlocked();
            Save();
        }

        [ContextMenu("Cheat: Reset")]
        private void CheatReset()
        {
            TotalPassengerCollected = 0;
            Save();
        }

    }
}
