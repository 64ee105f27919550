/*
 * Checks endless mode on a LevelScene level: scoring, stepped train speed, infinite carriages, the
 * repeat train spawn and the best-score save. Endless returns the scene extra that sets the
 * spawner's repeat interval and adds an EndlessModeLevelManager wired to an EndlessModeLevelFixer,
 * an EndlessModeLevelSave and a passenger watcher. LoadEndless switches the game mode before
 * loading, because the tests show the manager only has an Instance in endless mode. Step derives
 * the expected speed gain from the RemoteConfigData values, so speed assertions follow whatever
 * values are fetched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Railways.GameplayModes;
using Railways.PassengerSystem;
using Railways.SaveSystem;
using Railways.SDK.AchievementSystem;
using Railways.SDK.RemoteConfig;
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;
using UnityEngine;
using Xunit;

namespace Railways.Tests
{
    public class EndlessModeTests : GameTest
    {
        /// <summary>
        /// The raw key under which endless level 0's best score is saved, read directly through
        /// SaveManager to check what reaches storage.
        /// </summary>
        static readonly string BestKey = LevelSaveCode.GetSaveCodeForEndlessMode(0);

        // The endless objects of a level scene: the manager with its fixer, and the best score saver.
        static System.Action Endless(float trainInterval = 20f) => () =>
        {
            var spawner = Object.FindObjectOfType<TrainSpawner>();
            LevelScene.Set(spawner, "infinityModeInterval", trainInterval);
            var go = new GameObject("Endless");
            var fixer = LevelScene.Add<EndlessModeLevelFixer>(go, "progressManager", Object.FindObjectOfType<TimedModeProgressManager>(),
                "timerManager", Object.FindObjectOfType<TimedModeLevelTimer>(), "spawner", spawner, "DisableList", new GameObject[0], "ActivateList", new GameObject[0]);
            LevelScene.Add<EndlessModeLevelManager>(go, "levelFixer", fixer);
            new GameObject("Save").AddComponent<EndlessModeLevelSave>();
            new GameObject("Watcher").AddComponent<PassengerCollectedAchievementWatcher>();
        };

        /// <summary>
        /// A single station track whose stations are both red, with 4 passengers each, so the red
        /// train does all the boarding.
        /// </summary>
        static LevelScene.Level LoadEndless(float trainInterval = 20f)
        {
            GameModeManager.ChangeGameMode(GameMode.Endless);
            return LevelScene.Load(new LevelScene.Setup { PassengersPerStation = 4, StationTracks = 1, StationColors = new[] { GameColorType.ColorType.Red, GameColorType.ColorType.Red } }, extra: Endless(trainInterval));
        }

        // Speed gained per step, from the remote config values (start speed 3).
        static float Step => (float)((RemoteConfigData.Endless_MaxSpeed.Value - 3) / RemoteConfigData.Endless_Passenger_To_MaxSpeed.Value * RemoteConfigData.Endless_Passenger_To_IncreaseSpeed.Value);

        static int Reds => Object.FindObjectsOfType<Train>().Count(t => t.GetComponent<GameColorType>().MyColorType == GameColorType.ColorType.Red);

        /// <summary>
        /// MaxSpeed of every train in the scene, including trains spawned after the boardings.
        /// </summary>
        static float[] Speeds => Object.FindObjectsOfType<Train>().Select(t => t.MaxSpeed).ToArray();

        [Fact]
        public void EndlessLevelScoresSpeedsUpAndSavesBestScoreOnCrash()
        {
            // Waits up to 5 s for the remote config fetch, so that Step uses the fetched values.
            var fetched = new ManualResetEventSlim();
            RemoteConfigData.Init();
            Railways.SDK.Firebase.OnDataFetched += fetched.Set;
            Railways.SDK.Firebase.Init();
            Assert.True(fetched.Wait(5000));

            int vibrations = Handheld.VibrateCount;
            var level = LoadEndless(trainInterval: 3f);
            var m = EndlessModeLevelManager.Instance;
            int fullReports = 0;
            var scores = new List<int>();
            level.Red.CarriageManager.OnAllCarriagesFull += () => fullReports++;
            m.OnPassengerCountIncreased += scores.Add;
            int moved = 0;
            StationSpawner.Instance.OnStationMoved += s => moved++;
            Engine.Run(0.05f);
            // No sound whose clip name ends in Full plays at the start: an endless train does not
            // count as full.
            Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name.EndsWith("Full"));

            // The repeat due at 3 s, while the stopped red train stands at its start, waits until it has pulled away.
            var red = level.Red;
            LevelScene.Tap(red);
            Engine.Run(3.5f);
            Assert.Equal(1, Reds);
            // Within 5 s the second red train appears, once the stopped red train has moved past
            // 1.6 from its start at -TrackHalf.
            Assert.True(level.RunUntil(() => Reds == 2, 5));
            Assert.True(red.Position.x > 1.6f - LevelScene.TrackHalf);

            Assert.True(level.RunUntil(() => m.Score >= 8, 10));
            // The score event fired once per passenger, in order, with values from 1 to Score.
            Assert.Equal(Enumerable.Range(1, m.Score), scores);
            // Integer division makes the steps: a Score of 9 gives 9 / 5 = 1 step, so the speed is
            // 3 + Step.
            Assert.All(Speeds, s => Assert.Equal(3 + m.Score / 5 * Step, s, 4));
            Assert.All(level.Red.GetComponentsInChildren<TrainCarriage>(), c => Assert.IsType<InfiniteVehiclePassengerCarrier>(Assert.Single(c.GetComponents<VehiclePassengerCarrier>())));
            // Endless mode takes away the passenger progress and leaves the timer at 0.
            Assert.Null(level.Progress);
            Assert.Equal(0, level.Timer.CurrentTime);
            // No train reported full: an emptied station (8 boarded from two of 4) moves on, its colour not blocked.
            Assert.True(moved > 0);
            Assert.Equal(0, fullReports);
            Assert.Empty(level.Results);
            Assert.Equal(vibrations + 1, Handheld.VibrateCount); // the tap

            LevelScene.Drag(red, new Vector3(red.Position.x + 2.5f, -LevelScene.TrackY));
            LevelScene.Tap(level.Blue);
            // Red is dragged off its place and blue is tapped, and the crash that follows is the
            // only result. The best score, its raw save and the watcher's total then all equal the
            // score.
            Assert.True(level.RunUntil(() => level.Results.Count > 0, 5));
            Assert.Equal(new[] { LevelResult.Crashed }, level.Results);
            Assert.Equal(m.Score, EndlessModeLevelSave.GetScoreForLevel(0));
            Assert.Equal(m.Score, SaveManager.Load(BestKey));
            Assert.Equal(m.Score, PassengerCollectedAchievementWatcher.ActiveInstance.TotalPassengerCollected);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TimedModeKeepsTheLevelAsItIs()
        {
            // Timed mode by default: the endless objects are in the scene, but no manager instance
            // exists and the carriers keep their plain type.
            var level = LevelScene.Load(new LevelScene.Setup { PassengerTarget = 100 }, extra: Endless());
            Assert.Null(EndlessModeLevelManager.Instance);
            Assert.True(level.RunUntil(() => level.Progress.Score >= 2, 10));
            Assert.True(level.Timer.CurrentTime > 0);
            Assert.All(level.Red.GetComponentsInChildren<TrainCarriage>(), c => Assert.Equal(typeof(VehiclePassengerCarrier), c.carrier.GetType()));
            level.Red.VehicleDead();
            Assert.Equal(new[] { LevelResult.Crashed }, level.Results);
            Assert.Equal(0, EndlessModeLevelSave.GetScoreForLevel(0));
            Assert.Empty(Engine.Errors);
        }

        // One step every 5 passengers, up to the remote maximum (8); trains spawned later get the current speed.
        [Theory]
        [InlineData(4, 0)]
        [InlineData(5, 1)]
        [InlineData(12, 2)]
        [InlineData(1000, 81)]
        public void TrainsSpeedUpInSteps(int passengers, int steps)
        {
            LoadEndless(trainInterval: 2f);
            for (int i = 0; i < passengers; i++) EndlessModeLevelManager.Instance.PassengerBoarded();
            // The 2 s interval with 2.1 s of running lets one spawn happen after the boardings, so
            // new trains are checked too.
            Engine.Run(2.1f);
            Assert.Equal(4, Speeds.Length);
            Assert.All(Speeds, s => Assert.Equal(3 + steps * Step, s, 4));
        }

        [Theory]
        [InlineData(2, 3)]
        [InlineData(5, 5)]
        public void BestScoreIsKeptOnlyWhenHigher(int best, int expected)
        {
            // The best is saved before a process restart, so the level reads it from storage. A
            // run of 3 replaces 2 but not 5, and the second restart shows the result was written
            // to storage.
            SaveManager.Save(BestKey, best);
            RestartProcess();
            var level = LoadEndless();
            for (int i = 0; i < 3; i++) EndlessModeLevelManager.Instance.PassengerBoarded();
            level.Red.VehicleDead();
            Assert.Equal(expected, EndlessModeLevelSave.GetScoreForLevel(0));
            RestartProcess();
            Assert.Equal(expected, SaveManager.Load(BestKey));
        }
    }
}
