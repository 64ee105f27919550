using Railways.SaveSystem;

namespace LevelUnlocker
{
    // Level index i opens with 2*i stars in timed mode or 50*i total endless score, so level 1 (index 0) is always open.
    public static class LevelUnlockedChecker
    {
        const int StarsPerLevel = 2;
        const int ScorePerLevel = 50;

        public static bool LevelUnlocked(int levelIndex)
        {
            return TimedModeLevelSave.TotalStars >= GetStarsNeededToUnlockLevelTimedMode(levelIndex)
                || EndlessModeLevelSave.TotalScore >= GetScoreNeededToUnlockLevelEndlessMode(levelIndex);
        }

        public static int GetStarsNeededToUnlockLevelTimedMode(int levelIndex) => levelIndex * StarsPerLevel;

        public static int GetScoreNeededToUnlockLevelEndlessMode(int levelIndex) => levelIndex * ScorePerLevel;
    }
}
