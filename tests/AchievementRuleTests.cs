/*
 * Tests how achievement watchers unlock from counts saved in the cloud file and from the way level
 * 1 ends. Play writes the counts with Cloud, signs in (or not) through
 * SDKManager.InitializeCloundOnce, and loads scene 4. That scene holds a LevelManager, a timed
 * progress manager with a target of 3, a timed level save, and one object per Persistent type.
 * Play then ends the level and runs 1.5 s more so the saver can write. Each test compares the
 * GenericAchievementsWrapper.Unlocked set, order ignored, and reads the saved counts back with
 * Saved.
 */
using System.Collections.Generic;
using System.Linq;
using CloudOnce.Internal.Providers;
using Railways.SaveSystem;
using Railways.SDK;
using Railways.SDK.AchievementSystem;
using UnityEngine;
using Xunit;
using Ids = CloudOnce.CloudIDs.AchievementIDs;
using static Railways.Tests.AcrossLevelsTests;

namespace Railways.Tests
{
    // The watchers' rules, heard from level ends in a small level scene, with counts saved before the run.
    public class AchievementRuleTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so scene 4 is registered afresh before each
        /// one.
        /// </summary>
        public AchievementRuleTests()
        {
            Engine.RegisterScene(4, "Level1", () =>
            {
                var level = new GameObject("Level");
                level.AddComponent<LevelManager>();
                LevelScene.Add<TimedModeProgressManager>(level, "passengerTarget", 3);
                level.AddComponent<TimedModeLevelSave>();
                // Persistent is shared from AcrossLevelsTests through the using static; each type
                // gets its own GameObject named after the type.
                foreach (var t in Persistent)
                    new GameObject(t.Name).AddComponent(t);
            });
        }

        // Level 1 on those saves: boards passengers (3 = 3 stars), ends by crash or time-up, waits for the saver.
        static void Play(Dictionary<string, int> cloud, int passengers, bool crash = false, bool signedIn = true)
        {
            // Cloud merges these values into any cloud file already on disk, keeping keys that are
            // not given here.
            Cloud(cloud);
            SDKManager.InitializeCloundOnce(signedIn);
            Engine.LoadSceneNow(4);
            Engine.Step();
            for (int i = 0; i < passengers; i++)
                TimedModeProgressManager.PassengerBoarded();
            // With 3 or more passengers and no crash, neither call is made, and reaching the
            // target of 3 is left to end the level.
            if (crash)
                LevelManager.OnLevelOverPersistent(LevelResult.Crashed);
            else if (passengers < 3)
                LevelManager.Instance.TimeUp();
            // The 1.5 s gives the saver time to write the counts that Saved reads below.
            Engine.Run(1.5f);
        }

        static void AssertUnlocked(IEnumerable<string> expected) =>
            Assert.Equal(expected.OrderBy(x => x), GenericAchievementsWrapper.Unlocked.OrderBy(x => x));

        /// <summary>
        /// Rows trace the thresholds: (99, 9) after one boarding and a crash become 100 and 10,
        /// expecting the first collector tier and two crash tiers; (4999, 0) becomes 5000 and 1;
        /// the last row is signed out and expects nothing unlocked, yet both counts are still saved
        /// plus one.
        /// </summary>
        [Theory]
        [InlineData(98, 8, true, 0, 1)]
        [InlineData(99, 9, true, 1, 2)]
        [InlineData(999, 24, true, 2, 3)]
        [InlineData(4999, 0, true, 3, 1)]
        [InlineData(4999, 24, false, 0, 0)]
        public void PassengerAndCrashCountsUnlockAtThresholds(int passengers, int crashes, bool signedIn, int collector, int derailer)
        {
            Play(new Dictionary<string, int> { ["passengerCollected"] = passengers, ["trainCrashed"] = crashes }, 1, true, signedIn);

            AssertUnlocked(new[] { Ids.CollectPassenger1, Ids.CollectPassenger2, Ids.CollectPassenger3 }.Take(collector)
                .Concat(new[] { Ids.CrashTrain1, Ids.CrashTrain2, Ids.CrashTrain3 }.Take(derailer)));
            Assert.Equal(passengers + 1, Saved()["passengerCollected"]);
            Assert.Equal(crashes + 1, Saved()["trainCrashed"]);
        }

        /// <summary>
        /// With 3 passengers the level is won by the target; with 2 or 0, TimeUp ends it. Row (2,
        /// 3) lifts the streak to 3 and unlocks the first tier, (9, 3) reaches 10 with all three
        /// tiers, and both rows with fewer passengers reset the streak to 0 while still expecting
        /// one unlock.
        /// </summary>
        [Theory]
        [InlineData(2, 3, 3, 1)]
        [InlineData(9, 3, 10, 3)]
        [InlineData(6, 3, 7, 2)]
        [InlineData(4, 2, 0, 1)]
        [InlineData(4, 0, 0, 1)]
        public void ThreeStarWinsInARowUnlockStreaksOtherResultsReset(int streak, int passengers, int newStreak, int unlocked)
        {
            Play(new Dictionary<string, int> { ["winStreak"] = streak }, passengers);

            AssertUnlocked(new[] { Ids.WinStreak1, Ids.WinStreak2, Ids.WinStreak3 }.Take(unlocked));
            Assert.Equal(newStreak, PerfectWinStreakAchievementWatcher.ActiveInstance.CurrentWinStreak);
            Assert.Equal(newStreak, Saved()["winStreak"]);
        }

        /// <summary>
        /// The cloud gives 3 stars to levels 2 through 30 (Range(2, 29)), so level 1, which is
        /// index 0 in GetStarForLevel, decides the tiers. Two passengers end by TimeUp with 2 stars
        /// and unlock two completion tiers; three give all three.
        /// </summary>
        [Theory]
        [InlineData(2, 2)]
        [InlineData(3, 3)]
        public void EveryLevelCompletedUnlocksCompletion(int stars, int unlocked)
        {
            Play(Enumerable.Range(2, 29).ToDictionary(i => "level" + i, i => 3), stars);

            AssertUnlocked(new[] { Ids.GameCompleted_1Star, Ids.GameCompleted_2Star, Ids.GameCompleted_3Star }.Take(unlocked));
            Assert.Equal(stars, TimedModeLevelSave.GetStarForLevel(0));
        }
    }
}
