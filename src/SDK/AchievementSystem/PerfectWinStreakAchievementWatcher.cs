/*
 * Tracks consecutive timed-mode wins with three stars and unlocks streak achievements at 3, 5 and
 * 10. At each timed-mode level end, a three-star win extends the streak. Any other result, or a
 * win with fewer stars, resets it to zero. Each change is saved locally and a delayed cloud save
 * is requested, and the streak is reloaded when a cloud save file arrives.
 */
using UnityEngine;
using CloudOnce;
using Railways.SaveSystem;

namespace Railways.SDK.AchievementSystem
{
    public class PerfectWinStreakAchievementWatcher : AchievementWatcherBase<PerfectWinStreakAchievementWatcher>
    {
        const int FirstWinStreak = 3;
        const int SecondWinStreak = 5;
        const int ThirdWinSteak = 10;

        public int CurrentWinStreak { get; private set; }


        const string WinStreak_SaveCode = "winStreak";
        void Save()
        {
            // This value uses PersistenceType.Latest, unlike the passenger and crash counters that
            // use Highest. Unlike those counters, the streak can drop back to zero.
            SaveManager.Save(WinStreak_SaveCode, CurrentWinStreak, PersistenceType.Latest, false);
            AchievementSaver.Save();
        }

        void Retrieve()
        {
            CurrentWinStreak = SaveManager.Load(WinStreak_SaveCode, PersistenceType.Latest);
            GameDebug.Log(string.Format("Win Streak = {0}", CurrentWinStreak));
        }

        private void Start()
        {
            if (ActiveInstance != this)
            {
                return;
            }

            Retrieve();
            SaveManager.OnCloudSaveFileLoaded += Retrieve;
            CheckIfAnyAchievementUnlocked();
            LevelManager.OnLevelOverPersistent += LevelOver;
        }

        private void LevelOver(LevelResult result)
        {
            // Results from other game modes neither extend nor reset the streak.
            if (GameModeManager.CurrentGameMode == GameMode.Timed)
            {
                if (result == LevelResult.Win)
                {
                    TestIfWinStreak();
                }
                else
                {
                    ResetWinStreak();
                }
            }
        }

        void TestIfWinStreak()
        {
            // Without a TimedModeProgressManager instance, a win changes nothing. Example: with a
            // streak of 4, a three-star win makes it 5 and unlocks the first two tiers.
            if (TimedModeProgressManager.Instance)
            {
                if (TimedModeProgressManager.Instance.StarCount == 3)
                {
                    IncrementWinStreak();
                }
                else
                {
                    ResetWinStreak();
                }
            }
        }

        void IncrementWinStreak()
        {
            CurrentWinStreak++;
            Save();
            CheckIfAnyAchievementUnlocked();
        }

        void ResetWinStreak()
        {
            // Resetting skips the tier check because a zero streak reaches no threshold.
            CurrentWinStreak = 0;
            Save();
        }

        void CheckIfAnyAchievementUnlocked()
        {
            if (CurrentWinStreak >= FirstWinStreak)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.WinStreak1);
            }
            if (CurrentWinStreak >= SecondWinStreak)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.WinStreak2);
            }
            if (CurrentWinStreak >= ThirdWinSteak)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.WinStreak3);
            }
        }

        /// <summary>
        /// Editor helper that adds three to the streak, then checks the tiers before saving.
        /// </summary>
        [ContextMenu("Cheat: Get 3 Win Streak")]
        private void Cheat()
        {
            CurrentWinStreak += 3;
            CheckIfAnyAchievementUnlocked();
            Save();
        }

        [ContextMenu("Cheat: Reset")]
        private void CheatReset()
        {
            CurrentWinStreak = 0;
            Save();
        }
    }
}
