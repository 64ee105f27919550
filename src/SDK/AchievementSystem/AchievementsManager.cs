/*
 * Thin wrapper over CloudOnce achievements. Showing the overlay first starts sign-in if needed,
 * while unlocking is skipped silently when the player is not signed in.
 */
using CloudOnce;
using UnityEngine;

namespace Railways.SDK.AchievementSystem
{
    public static class AchievementsManager
    {
        public static void ShowAchievementUI()
        {
            if (!Cloud.IsSignedIn)
            {
                Cloud.SignIn();
            }

            Cloud.Achievements.ShowOverlay();
        }

        public static void CompletedAchievement(string achievementID)
        {
            if (Cloud.IsSignedIn)
            {
                Cloud.Achievements.UnlockAchievement(achievementID);
            }
        }
    }
}
