using UnityEngine;

namespace Railways.SaveSystem
{
    /// <summary>
    /// This class stores and manages Level save file.
    /// </summary>
    public class EndlessModeLevelSave : MonoBehaviour
    {
        /// <summary>
        /// Indicates whether this class is successfully initialized or not.
        /// </summary>
        public static bool Initialized { get; private set; }

        /// <summary>
        /// Best endless score per level. It is sized by SceneLoader.TotalLevels but filled for
        /// LevelSaveCode.Count entries, so TotalLevels must be at least Count.
        /// </summary>
        static int[] LevelScore;

        public static int TotalScore { get; private set; }

        public static System.Action OnScoreChanged { get; set; }

        public static void Initialize()
        {
            if (!Initialized)
            {
                Load();

                // Scores are reloaded whenever a cloud save arrives. The Initialized guard keeps
                // this handler from being added twice.
                SaveManager.OnCloudSaveFileLoaded += Load;
                Initialized = true;
            }
        }

        /// <summary>
        /// Loads scores from cloud
        /// </summary>
        static void Load()
        {
            LevelScore = new int[SceneLoader.TotalLevels];
            // The total is reset because Load runs again on every cloud load.
            TotalScore = 0;
            for (int i = 0; i < LevelSaveCode.Count; i++)
            {
                LevelScore[i] = SaveManager.Load(LevelSaveCode.GetSaveCodeForEndlessMode(i));
                TotalScore += LevelScore[i];
            }
            OnScoreChanged?.Invoke();
        }

        /// <summary>
        /// Save score to save file
        /// </summary>
        /// <param name="levelIndex">Index of level (0,1,....) </param>
        /// <param name="score">Earned score</param>
        static void Save(int levelIndex, int score)
        {
            if (levelIndex >= LevelScore.Length || levelIndex < 0)
                return;

            Initialize();

            // Only a strictly higher score is stored. TotalScore is recomputed only in Load, not
            // here.
            if (LevelScore[levelIndex] < score)
            {
                LevelScore[levelIndex] = score;
                SaveManager.Save(LevelSaveCode.GetSaveCodeForEndlessMode(levelIndex), score);

                OnScoreChanged?.Invoke();
            }
        }

        /// <summary>
        /// Get earned score for given levelIndex
        /// </summary>
        /// <param name="levelIndex"></param>
        /// <returns>Returns the score player earned on the level</returns>
        public static int GetScoreForLevel(int levelIndex)
        {
            if (levelIndex >= LevelScore.Length || levelIndex < 0)
                return 0;

            Initialize();

            return LevelScore[levelIndex];
        }

        /// <summary>
        /// Get earned score for active level
        /// </summary>
        /// <returns>Returns the score player earned on the level</returns>
        public static int GetScoreForCurrentLevel()
        {
            return GetScoreForLevel(SceneLoader.CurrentLevelIndex);
        }

        void Start()
        {
            Initialize();

            // The subscription is made only in endless mode because SaveScore reads
            // EndlessModeLevelManager.Instance.Score.
            if (GameModeManager.CurrentGameMode == GameMode.Endless && LevelManager.Instance)
                LevelManager.Instance.OnLevelOver += SaveScore;
        }

        void SaveScore(LevelResult result)
        {
            // The run's passenger count is saved whether the level was won or lost.
            Save(SceneLoader.CurrentLevelIndex, GameplayModes.EndlessModeLevelManager.Instance.Score);
        }
    }
}
