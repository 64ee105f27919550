/*
 * Awards the three game-completion achievements. It counts how many levels in the timed-mode save
 * have at least one, two or three stars and compares each count with the total level count. The
 * check runs once at start and again on every star change event from TimedModeLevelSave. The
 * counts are rebuilt from scratch on each check rather than adjusted step by step.
 */
using CloudOnce;
using UnityEngine;
using Railways.SaveSystem;

namespace Railways.SDK.AchievementSystem
{
    public class LevelCompletedAchievementWatcher : AchievementWatcherBase<LevelCompletedAchievementWatcher>
    {
        public int OneStarLevels { get; private set; }
        public int TwoStarLevels { get; private set; }
        public int ThreeStarLevels { get; private set; }


        private int LevelCount { get { return SceneLoader.TotalLevels; } }
        void Start()
        {
            // Only the active instance loads data and subscribes; any other copy returns here.
            if (ActiveInstance != this)
            {
                return;
            }

            if (!TimedModeLevelSave.Initialized)
            {
                TimedModeLevelSave.Initialize();
            }

            CheckForAchievements();
            TimedModeLevelSave.OnLevelStarChanged += CheckForAchievements;
        }

        void CheckForAchievements()
        {
            UpdateLevelStarCount();
            InvokeAchievementIfCompleted();
        }

        void UpdateLevelStarCount()
        {
            // The counts are cumulative, so a three-star level adds to all three. Example: stars
            // 3, 1, 0 give One=2, Two=1, Three=1.
            OneStarLevels = TwoStarLevels = ThreeStarLevels = 0;

            for (int i = 0; i < TimedModeLevelSave.GetStarsArrayLength(); i++)
            {
                int stars = TimedModeLevelSave.GetStarForLevel(i);
                if (stars >= 1)
                {
                    OneStarLevels++;
                }
                if (stars >= 2)
                {
                    TwoStarLevels++;
                }
                if (stars >= 3)
                {
                    ThreeStarLevels++;
                }
            }

        }

        void InvokeAchievementIfCompleted()
        {

            // Unlocking is attempted again on every check, even for tiers reached earlier.
            if (OneStarLevels >= LevelCount)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.GameCompleted_1Star);
            }

            if (TwoStarLevels >= LevelCount)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.GameCompleted_2Star);
            }

            if (ThreeStarLevels >= LevelCount)
            {
                AchievementsManager.CompletedAchievement(CloudIDs.AchievementIDs.GameCompleted_3Star);
            }
        }

    }
}
