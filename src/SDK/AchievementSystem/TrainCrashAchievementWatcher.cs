/*
 * Counts train crashes persistently and unlocks crash achievements at 1, 10 and 25 total crashes.
 * Each level end that counts as a crash increments the total, saves it locally, requests a delayed
 * cloud save and checks the tiers. The count is reloaded when a cloud save file arrives and is
 * checked once at start.
 */
using CloudOnce;
using UnityEngine;
using Railways.SaveSystem;
using Railways.GameplayModes;

namespace Railways.SDK.AchievementSystem
{
    public class TrainCrashAchievementWatcher : AchievementWatcherBase<TrainCrashAchievementWatcher>
    {
        public const int CrashCount_1 = 1;
        public const int CrashCount_2 = 10;
        public const int CrashCount_3 = 25;

        public int TotalTrainCrashed { get; private set; }

        const string SaveCode = "trainCrashed";
        void Save()
        {
            SaveManager.Save(SaveCode, TotalTrainCrashed, PersistenceType.Highest, false);
            AchievementSaver.Save();
        }

        void Retrieve()
        {
            TotalTrainCrashed = SaveManager.Load(SaveCode, PersistenceType.Highest);
            GameDebug.Log(string.Format("Crashed Trains = {0}", TotalTrainCrashed));
        }

        private void Start()
        {
            if (ActiveInstance != this)
            {
                return;
            }

            Retrieve();
            SaveManager.OnCloudSaveFileLoaded += Retrieve;
            // Unlike the other watchers, this subscribes before the first check. The order does
            // not matter here, because the check only reads the loaded total.
            LevelManager.OnLevelOverPersistent += LevelOver;
            CheckIfAnyAchievementUnlocked();
        }

        private void LevelOver(LevelResult result)
        {
            // Any level end while an EndlessModeLevelManager exists counts as a crash, whatever
            // the result value. Otherwise only LevelResult.Crashed counts.
            if (result == LevelResult.Crashed || EndlessModeLevelManager.Instance != null)
            {
                TrainCrashed();
            }
        }

        void TrainCrashed()
        {
            // Each counted level end adds exactly one crash. For example, going from 9 to 10
            // unlocks the second tier on the check that follows.
            TotalTrainCrashed++;
            Save();
            CheckIfAnyAchievementUnlocked();
        }

        void CheckIfAnyAchievementUnlocked()
        {
            if (TotalTrainCrashed >= CrashCount_1)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.CrashTrain1);
            }

            if (TotalTrainCrashed >= CrashCount_2)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.CrashTrain2);
            }

            if (TotalTrainCrashed >= CrashCount_3)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.CrashTrain3);
            }
        }

        [ContextMenu("Cheat: Get 5 Extra Crash")]
        private void Cheat()
        {
            TotalTrainCrashed += 5;
            CheckIfAnyAchievementUnlocked();
            Save();
        }

        [ContextMenu("Cheat: Reset")]
        private void CheatReset()
        {
            TotalTrainCrashed = 0;
            Save();
        }
    }
}
