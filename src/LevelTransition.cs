/*
 * Starts scene loads for levels and the menu, one at a time: LoadScene marks a transition active
 * and subscribes to sceneLoaded, and SceneLoaded clears the flag and fires OnTransitionEnded. The
 * instance persists across scenes, so the flag and listeners outlast the load.
 */
using System;
using Helper;
using Railways.UI.MainMenuSystem;
using UnityEngine.SceneManagement;

namespace Railways
{
    public class LevelTransition : Singleton<LevelTransition>
    {
        public bool LevelTransitionActive { get; private set; }
        public Action OnTransitionEnded { get; set; }

        protected override void Awake()
        {
            base.Awake();
            // Only the surviving instance is kept alive; a duplicate was already destroyed by
            // base.Awake.
            if (Instance == this)
                DontDestroyOnLoad(gameObject);
        }

        public static void LoadLevel(int levelIndex)
        {
            // The level list shows the tutorial first, so level i is list item i + 1.
            LevelSelectScreen.SetSelectedLevel(levelIndex + 1);
            // Level scenes are consecutive build indices starting at FirstLevelScene.
            LoadScene(SceneLoader.FirstLevelScene + levelIndex);
        }

        public static void LoadNextLevel()
        {
            int next = SceneLoader.CurrentLevelIndex + 1;
            // Past the last level, the player goes back to level select.
            if (next < SceneLoader.TotalLevels)
                LoadLevel(next);
            else
                LoadLevelSelect();
        }

        public static void LoadCurrentLevel()
        {
            LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        public static void LoadLevelSelect()
        {
            // Flags the menu to open on level select before the main menu scene loads.
            LevelSelectScreen.ViewLevelSelect();
            LoadScene(SceneLoader.MainMenuScene);
        }

        public static void LoadScene(int buildIndex)
        {
            LevelTransition transition = Instance;
            if (transition)
            {
                // A second request during a load is dropped.
                if (transition.LevelTransitionActive)
                    return;

                transition.LevelTransitionActive = true;
                SceneManager.sceneLoaded += transition.SceneLoaded;
            }
            // Without an instance the scene still loads, but with no busy flag or end callback.
            SceneLoader.LoadScene(buildIndex);
        }

        void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Unsubscribes first so this handler runs for a single load only.
            SceneManager.sceneLoaded -= SceneLoaded;
            LevelTransitionActive = false;

            // Listeners wait for one transition (a hint, a horn): each is told once.
            Action ended = OnTransitionEnded;
            OnTransitionEnded = null;
            ended?.Invoke();
        }
    }
}
