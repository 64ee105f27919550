/*
 * Restarts the current level directly through SceneLoader, bypassing LevelTransition.
 */
namespace Railways
{
    public static class QuickLevelTransition
    {
        public static void ReloadCurrentScene()
        {
            SceneLoader.RestartLevel();
        }
    }
}
