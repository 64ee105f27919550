using UnityEngine;

namespace Railways.SaveSystem
{
    /// <summary>
    /// This class stores and manages Level save file.
    /// </summary>
    public class TimedModeLevelSave : MonoBehaviour
    {
        /// <summary>
        /// Indicates whether this class is successfully initialized or not.
        /// </summary>
        public static bool Initialized { get; private set; }

        /// <summary>
        /// Stored locally, not in cloud prefs.
        /// </summary>
        const string TUTORIAL_ID = "tutorial";

        /// <summary>
        /// How much level is already unlocked.
        /// </summary>
        public static int UnlockedLevels { get; private set; }

        /// <summary>
        /// How much star do we have?
        /// </summary>
        public static int TotalStars { get; private set; }

        /// <summary>
        /// Best star count per level. It is sized by SceneLoader.TotalLevels but filled for
        /// LevelSaveCode.Count entries.
        /// </summary>
        static int[] StarCount;

        /// <summary>
        /// Is first tutorial played?
        /// </summary>
        public static bool HasPlayedTutorial
        {
            get => SaveManager.LoadLocal(TUTORIAL_ID, false);
            set => SaveManager.SaveLocal(TUTORIAL_ID, value);
        }

        public static System.Action OnLevelStarChanged { get; set; }

        /// <summary>
        /// Initializes the save if not.
        /// </summary>
        public static void Initialize()
        {
            if (!Initialized)
            {
                Load();

                // Star counts are reloaded whenever a cloud save arrives. The Initialized guard
                // keeps this handler from being added twice.
                SaveManager.OnCloudSaveFileLoaded += Load;
                Initialized = true;
            }
        }

        /// <summary>
        /// Save star count to save file
        /// </summary>
        /// <param name="levelIndex">Index of level (0,1,....) </param>
        /// <param name="starCount">Earned star count</param>
        static void Save(int levelIndex, int starCount)
        {
            if (levelIndex >= StarCount.Length || levelIndex < 0)
                return;

            Initialize();

            // Do save only if this level's earned star count is bigger than old one.
            if (StarCount[levelIndex] < starCount)
            {
                // Change the record in the memory.
                StarCount[levelIndex] = starCount;
                // Save it to the file.
                SaveManager.Save(LevelSaveCode.GetSaveCodeForTimedMode(levelIndex), starCount);

                // After save then recalculate the unlocked level count and total stars.
                CalculateTotalStars();
                // This must run after CalculateTotalStars because it reads TotalStars.
                CalculateUnlockedLevels();

                // Iform All that a star count changed.
                OnLevelStarChanged?.Invoke();
            }
        }

        /// <summary>
        /// Loads star count from cloud
        /// </summary>
        static void Load()
        {
            LoadStarsFromMemory();
            // Totals are computed before unlocks because the unlock count depends on TotalStars.
            CalculateTotalStars();
            CalculateUnlockedLevels();

            // Iform All that a star count changed.
            OnLevelStarChanged?.Invoke();
        }

        static void LoadStarsFromMemory()
        {
            StarCount = new int[SceneLoader.TotalLevels];
            for (int i = 0; i < LevelSaveCode.Count; i++)
            {
                StarCount[i] = SaveManager.Load(LevelSaveCode.GetSaveCodeForTimedMode(i));
            }
        }

        /// <summary>
        /// Returns the level star count array length.
        /// </summary>
        /// <returns></returns>
        public static int GetStarsArrayLength()
        {
            return StarCount.Length;
        }

        static void CalculateTotalStars()
        {
            TotalStars = 0;
            for (int i = 0; i < StarCount.Length; i++)
            {
                // Each level contributes at most 3 stars. The clamp applies only to the total;
                // GetStarForLevel returns the stored value unclamped.
                TotalStars += Mathf.Clamp(StarCount[i], 0, 3);
            }
        }

        static void CalculateUnlockedLevels()
        {
            // Derived from the total stars, not from individual levels. Example: 0 stars gives -1,
            // and 7 stars gives 6.
            UnlockedLevels = TotalStars - 1;
        }

        /// <summary>
        /// Get earned star count for given levelIndex
        /// </summary>
        /// <param name="levelIndex"></param>
        /// <returns>Returns how many stars player earned on the level</returns>
        public static int GetStarForLevel(int levelIndex)
        {
            if (levelIndex >= StarCount.Length || levelIndex < 0)
                return 0;

            Initialize();

            return StarCount[levelIndex];
        }

        void Start()
        {
            if (LevelManager.Instance)
            {
                // This subscribes before Initialize, which is fine because the handler runs only
                // when the level ends.
                LevelManager.Instance.OnLevelOver += LevelOver;
            }

            Initialize();
        }

        void LevelOver(LevelResult result)
        {
            // Only wins are saved.
            if (result == LevelResult.Win)
            {
                int starCount = 0;

                // Without a progress manager a win saves 0 stars, which never beats the stored
                // value.
                if (TimedModeProgressManager.Instance)
                {
                    starCount = TimedModeProgressManager.Instance.StarCount;
                }

                Save(SceneLoader.CurrentLevelIndex, starCount);
            }
        }
    }
}
