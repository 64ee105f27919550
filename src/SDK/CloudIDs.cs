/*
 * Maps the game's achievement names to Play Games achievement ids: three tiers each for finishing
 * the game with 1, 2 or 3 stars, collecting passengers, win streaks and crashing trains.
 */
namespace CloudOnce
{
    // The game's generated CloudOnce ID class; values are the Play Games IDs in GPGSids.cs.
    public static class CloudIDs
    {
        public static class AchievementIDs
        {
            /// <summary>
            /// Star tiers map in order to completionist, overachiever and perfectionist.
            /// </summary>
            public static string GameCompleted_1Star => GPGSIds.achievement_completionist;
            public static string GameCompleted_2Star => GPGSIds.achievement_overachiever;
            public static string GameCompleted_3Star => GPGSIds.achievement_perfectionist;
            /// <summary>
            /// In the other groups, tiers 1 to 3 map to the plain, expert and master achievements.
            /// </summary>
            public static string CollectPassenger1 => GPGSIds.achievement_collector;
            public static string CollectPassenger2 => GPGSIds.achievement_expert_collector;
            public static string CollectPassenger3 => GPGSIds.achievement_master_collector;
            public static string WinStreak1 => GPGSIds.achievement_trailblazer;
            public static string WinStreak2 => GPGSIds.achievement_expert_trailblazer;
            public static string WinStreak3 => GPGSIds.achievement_master_trailblazer;
            public static string CrashTrain1 => GPGSIds.achievement_derailer;
            public static string CrashTrain2 => GPGSIds.achievement_expert_derailer;
            public static string CrashTrain3 => GPGSIds.achievement_master_derailer;
        }
    }
}
