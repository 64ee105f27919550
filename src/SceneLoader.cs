/*
 * Loads scenes by build index, clearing the pause flag first so the new scene never starts paused.
 * It also derives the current level number from the active scene's build index.
 */
using Railways.SaveSystem;
using UnityEngine.SceneManagement;

namespace Railways
{
    public static class SceneLoader
    {
        // Build indices: 0 Play Pass check, 1 licence/privacy or logo, 2 main menu, 3 tutorial, 4... levels.
        public const int MainMenuScene = 2;
        public const int FirstLevelScene = 4;

        /// <summary>
        /// For example, build index 6 gives level 2, while the main menu (index 2) gives -2.
        /// </summary>
        public static int CurrentLevelIndex => SceneManager.GetActiveScene().buildIndex - FirstLevelScene;
        public static int TotalLevels => LevelSaveCode.Count;

        public static void LoadScene(int buildIndex)
        {
            GamePauseManager.GamePaused = false;
            SceneManager.LoadScene(buildIndex);
        }

        public static void RestartLevel()
        {
            LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
