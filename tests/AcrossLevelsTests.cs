/*
 * Plays level 1 through LevelScene together with the objects that outlive a level, and checks what
 * survives a simulated app restart. Load builds a level from a Setup and calls Extra, which adds
 * analytics, sound, music, endless-mode objects, a new set of the Persistent watchers and a
 * StationSound on the station prefab. Restart resets the engine and the process statics but keeps
 * the data folder, so save files and CloudOnce.json carry over to the next launch. Cloud and Saved
 * read and write that cloud file as a flat JSON map of ints. Tests end by asserting that
 * Engine.Errors is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using CloudOnce.Internal.Providers;
using Facebook.Unity;
using Firebase.Analytics;
using LevelUnlocker;
using Railways.GameplayModes;
using Railways.PassengerSystem;
using Railways.SaveSystem;
using Railways.SDK;
using Railways.SDK.AchievementSystem;
using Railways.SDK.RemoteConfig;
using Railways.Sound;
using Railways.UI.MainMenuSystem;
using UnityEngine;
using Xunit;
using Ids = CloudOnce.CloudIDs.AchievementIDs;
using Object = UnityEngine.Object;

namespace Railways.Tests
{
    // Level 1 with the objects that live across levels: saves, analytics, sound, music, achievement watchers and saver.
    public class AcrossLevelsTests : GameTest
    {
        internal static readonly Type[] Persistent = { typeof(AchievementSaver), typeof(LevelCompletedAchievementWatcher),
            typeof(PassengerCollectedAchievementWatcher), typeof(PerfectWinStreakAchievementWatcher), typeof(TrainCrashAchievementWatcher) };

        /// <summary>
        /// The cloud save lives under Engine.DataPath, which is why Restart must put DataPath back.
        /// </summary>
        static string CloudFile => Path.Combine(Engine.DataPath, "CloudOnce.json");

        /// <summary>
        /// The AudioClip stub derives length as samples / frequency, so 441000 / 44100 gives a 10 s
        /// clip. While not looping, such a clip counts as playing for 10 s at pitch 1.
        /// </summary>
        static AudioClip Clip(string name) => AudioClip.Create(name, 441000, 1, 44100, false);

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field name fails here with a
        /// NullReferenceException.
        /// </summary>
        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Runs after the level scene is built. The music clip is named "music" plus
        /// SceneLoader.CurrentLevelIndex, which is what the sound test checks as music0 and music1.
        /// </summary>
        static void Extra()
        {
            var go = new GameObject("LevelObjects");
            foreach (var t in new[] { typeof(LevelAnalytics), typeof(LevelSound), typeof(SoundFader), typeof(EndlessModeLevelSave) })
                go.AddComponent(t);
            LevelScene.Add<LevelTimerSounds>(go, "HalfTimeSFX", Clip("half"), "FiveSecondLeftSFX", Clip("five"));
            LevelScene.Add<MusicPlayer>(go, "Music", Clip("music" + SceneLoader.CurrentLevelIndex), "Volume", 0.5f);
            var spawner = Object.FindObjectOfType<TrainSpawner>();
            var fixer = LevelScene.Add<EndlessModeLevelFixer>(go, "progressManager", Object.FindObjectOfType<TimedModeProgressManager>(),
                "timerManager", Object.FindObjectOfType<TimedModeLevelTimer>(), "spawner", spawner, "DisableList", new GameObject[0], "ActivateList", new GameObject[0]);
            LevelScene.Add<EndlessModeLevelManager>(new GameObject("Endless"), "levelFixer", fixer);
            // A new set of watchers is added on every load; the watcher test expects only one of
            // each to be left after a second load.
            foreach (var t in Persistent)
                new GameObject(t.Name).AddComponent(t);
            var station = Field<Station>(Object.FindObjectOfType<StationSpawner>(), "stationPrefab");
            // The guard keeps a second StationSound off a station prefab that already has one.
            if (!station.GetComponent<StationSound>())
                LevelScene.Add<StationSound>(station.gameObject, "passengerEnter", Clip("enter"), "passengerLeave", new[] { Clip("leave") });
        }

        /// <summary>
        /// The defaults give a target of 1 passenger, 90 s, build index 4 (CurrentLevelIndex 0,
        /// level 1), the blue train going forward and 4 passengers per station.
        /// </summary>
        static LevelScene.Level Load(int target = 1, float time = 90, int buildIndex = 4, Direction blue = Direction.Forward) =>
            LevelScene.Load(new LevelScene.Setup { PassengerTarget = target, Time = time, BlueDirection = blue, PassengersPerStation = 4 }, buildIndex, Extra);

        static void Finish(LevelScene.Level level)
        {
            // Fails if no level result arrives within 60 s; the extra 1.5 s lets the end-of-level
            // saving finish.
            Assert.True(level.RunUntil(() => level.Results.Count > 0, 60));
            Engine.Run(1.5f);
        }

        /// <summary>
        /// Simulates a new launch of the app: static and engine state go, while files under the
        /// same data path stay.
        /// </summary>
        void Restart()
        {
            Engine.Reset();
            RestartProcess();
            Engine.DataPath = DataPath;
        }

        internal static Dictionary<string, int> Saved() => JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(CloudFile));

        // Cloud values an earlier run or another device left.
        internal static void Cloud(Dictionary<string, int> values)
        {
            // When no file exists yet, the caller's dictionary itself is written. Otherwise the
            // stored values are kept and the given keys overwrite them; for example, a file with
            // level2 = 1 merged with level2 = 3 and level3 = 3 holds 3 for both.
            var all = File.Exists(CloudFile) ? Saved() : values;
            foreach (var v in values) all[v.Key] = v.Value;
            File.WriteAllText(CloudFile, JsonSerializer.Serialize(all));
        }

        static void FirebaseUp(Func<bool> ready)
        {
            SDKManager.InitializeFirebase();
            // Polls for at most 500 × 10 ms = 5 s and does not fail if the condition never becomes
            // true; the tests assert afterwards.
            for (int i = 0; i < 500 && !ready(); i++) Thread.Sleep(10);
            Thread.Sleep(50); // its thread finishes the callbacks
        }

        /// <summary>
        /// Relies on the AudioSource stub's isPlaying, which turns false once the clip's length
        /// divided by pitch has elapsed, unless the clip loops.
        /// </summary>
        static bool Playing(string clip) => Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip && a.clip.name == clip);

        [Fact]
        public void SavesSurviveARestartAndACloudLoadReloadsThem()
        {
            // The target of 1 is met, which gives level 1 its 3 stars and is checked again after
            // the restart.
            Finish(Load());
            GameModeManager.ChangeGameMode(GameMode.Endless, true);
            var level = Load();
            Assert.True(level.RunUntil(() => EndlessModeLevelManager.Instance.Score > 0, 60));
            int score = EndlessModeLevelManager.Instance.Score;
            level.Manager.LeavingLevel();
            Engine.Run(1.5f);
            SoundManager.GlobalMusicVolume = 0;
            VibrationManager.VibrationEnabled = false;
            LocalizationManager.SetLanguage(LocalizationManager.Languages.German);
            LevelSelectScreen.SetSelectedLevel(5);

            Restart();
            Load();
            // Each setting changed before the restart is read back here from storage, not from
            // memory.
            Assert.Equal(3, TimedModeLevelSave.GetStarForLevel(0));
            Assert.Equal(score, EndlessModeLevelSave.GetScoreForLevel(0));
            Assert.Equal(0, SoundManager.GlobalMusicVolume);
            Assert.False(VibrationManager.VibrationEnabled);
            Assert.Equal(LocalizationManager.Languages.German, LocalizationManager.CurrentLanguage);
            Assert.Equal(GameMode.Endless, GameModeManager.CurrentGameMode);
            Assert.Equal(1, TrainCrashAchievementWatcher.ActiveInstance.TotalTrainCrashed); // every endless level end counts
            Assert.Equal(5, SaveManager.LoadLocal("lastPlayedLevel", 1));
            // Selecting level 5 records it as last played but does not unlock it; the cloud load
            // below does.
            Assert.False(LevelUnlockedChecker.LevelUnlocked(5));

            Cloud(new Dictionary<string, int> { ["level2"] = 3, ["level3"] = 3, ["level4"] = 3 });
            CloudOnce.Cloud.ResetState();
            SDKManager.InitializeCloundOnce(true);
            // Index 3 is the key level4, so the stars come from the merged cloud file just loaded,
            // which also unlocks level 5.
            Assert.Equal(3, TimedModeLevelSave.GetStarForLevel(3));
            Assert.True(LevelUnlockedChecker.LevelUnlocked(5));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void WatchersUnlockFromPlayLiveOnceAndKeepTheirCounts()
        {
            // Levels 2 through 30 hold 3 stars, with 99 passengers and a streak of 2. Winning
            // level 1 with 3 stars then completes the game in all three tiers, takes passengers to
            // at least 100 and takes the streak to 3.
            var saved = Enumerable.Range(2, 29).ToDictionary(i => "level" + i, i => 3);
            saved["passengerCollected"] = 99;
            saved["winStreak"] = 2;
            Cloud(saved);
            SDKManager.InitializeCloundOnce(true);
            Finish(Load());
            Assert.Equal(new[] { Ids.GameCompleted_1Star, Ids.GameCompleted_2Star, Ids.GameCompleted_3Star, Ids.CollectPassenger1, Ids.WinStreak1 }.OrderBy(x => x),
                GenericAchievementsWrapper.Unlocked.OrderBy(x => x));
            var watchers = Persistent.Select(t => Object.FindObjectOfType(t)).ToArray();

            // A target of 100 keeps the target from ending the level. The blue train goes
            // backward, and the drag below is followed by a crash.
            var level = Load(100, blue: Direction.Backward);
            // Same objects in the same order as before the second load, and Single fails if a
            // duplicate has survived.
            Assert.Equal(watchers, Persistent.Select(t => Object.FindObjectsOfType(t).Single()));
            Engine.Run(1f);
            LevelScene.Drag(level.Red, new Vector3(level.Red.Position.x + 2.5f, -LevelScene.TrackY));
            Finish(level);
            Assert.Contains(Ids.CrashTrain1, GenericAchievementsWrapper.Unlocked);
            int passengers = PassengerCollectedAchievementWatcher.ActiveInstance.TotalPassengerCollected;

            Restart();
            Load(100);
            // The crash reset the streak and counted one crash. Both counts and the passenger
            // total come back from saves after the restart, while the Unlocked list, which is
            // cleared by the restart, stays empty because no new threshold is crossed.
            Assert.Equal(passengers, PassengerCollectedAchievementWatcher.ActiveInstance.TotalPassengerCollected);
            Assert.Equal(0, PerfectWinStreakAchievementWatcher.ActiveInstance.CurrentWinStreak);
            Assert.Equal(1, TrainCrashAchievementWatcher.ActiveInstance.TotalTrainCrashed);
            Assert.Empty(GenericAchievementsWrapper.Unlocked);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void LevelEventsReachAnalyticsWithTriesRising()
        {
            FirebaseUp(() => SDK.Firebase.Initialized);
            // Leaving before the target is reached is logged as failed_level_1, with "Quit" as its
            // one parameter.
            Load().Manager.LeavingLevel();
            foreach (var names in new[] { FirebaseAnalytics.LoggedEvents.Select(e => e.Name), FB.LoggedEvents.Select(e => e.Name) })
                Assert.Equal(new[] { "started_level_1", "failed_level_1" }, names);
            Assert.Equal("Quit", FirebaseAnalytics.LoggedEvents[1].Parameters.Single().Value);

            Restart();
            FirebaseUp(() => SDK.Firebase.Initialized);
            Finish(Load());
            var completed = FirebaseAnalytics.LoggedEvents.Single(e => e.Name == "completed_level_1").Parameters.ToDictionary(p => p.Name, p => p.Value);
            // Firebase parameters arrive as longs, so the expected values are 3L and 2L. The try
            // count of 2 shows that the quit run before the restart was counted.
            Assert.Equal(new object[] { 3L, 2L }, new[] { completed["Star Gained"], completed["Number Of Tries"] });
            Assert.InRange((double)completed["Time Taken"], 0.1, 60);
            Assert.Equal(2, FB.LoggedEvents.Single(e => e.Name == "completed_level_1").Parameters["Number Of Tries"]);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void RemoteConfigRefreshesSavedValuesThatEndlessModeReads()
        {
            // A value of 3.0 saved locally, read by a RemoteDoubleData made afterwards with a
            // default of 8, wins until a fetch.
            SaveManager.SaveLocal("Endless_Max_Speed", 3.0);
            RemoteConfigData.Endless_MaxSpeed = new RemoteDoubleData("Endless_Max_Speed", 8); // its initializer in a process started after that save
            GameModeManager.ChangeGameMode(GameMode.Endless);
            Load();
            Assert.Equal(3f, Field<float>(EndlessModeLevelManager.Instance, "maxSpeed"));

            FirebaseUp(() => RemoteConfigData.Endless_MaxSpeed.Value == 8);
            Assert.Equal(8, RemoteConfigData.Endless_MaxSpeed.Value);
            // After the fetch the value is written back to local storage, so the next Load sets
            // maxSpeed to 8.
            Assert.Equal(8, SaveManager.LoadLocal("Endless_Max_Speed", 0.0));
            Load();
            Assert.Equal(8f, Field<float>(EndlessModeLevelManager.Instance, "maxSpeed"));
        }

        [Fact]
        public void GameEventsPlaySoundsAndTapsVibrateUnlessDisabled()
        {
            // A target of 100 with 12 s means the level ends by time-up within the waits below.
            var level = Load(100, 12);
            Engine.Run(2f);
            // The music source belongs to the auto-created sound manager, not to the level, and
            // the same source plays again after the second Load.
            var music = Helper.AutoInstanstiate<Helper.Sound.SoundManager>.Instance.MusicSource;
            Assert.Equal("music0", music.clip.name);
            Assert.True(music.isPlaying && Playing("move") && Playing("enter"));
            int vibrations = Handheld.VibrateCount;
            LevelScene.Tap(level.Red);
            Assert.True(Playing("stop"));
            // The first tap vibrates once; with vibration disabled, the second tap plays its sound
            // but leaves the count unchanged.
            Assert.Equal(vibrations + 1, Handheld.VibrateCount);
            VibrationManager.VibrationEnabled = false;
            LevelScene.Tap(level.Red);
            Assert.True(Playing("go"));
            Assert.Equal(vibrations + 1, Handheld.VibrateCount);
            // Pausing stops the move sound while the game is paused; unpausing plays it again.
            GamePauseManager.GamePaused = true;
            Assert.False(Playing("move"));
            GamePauseManager.GamePaused = false;
            Assert.True(Playing("move"));
            Assert.True(level.RunUntil(() => Playing("leave"), 10));
            Assert.True(level.RunUntil(() => Playing("half"), 10));
            Assert.True(level.RunUntil(() => Playing("five"), 10));
            Assert.True(level.RunUntil(() => level.Results.Count > 0, 10));
            Assert.False(Playing("move"));
            Engine.Run(1.5f);
            // Between 0.1 and 0.9 about 1.5 s after the result, and back to 1 two seconds later:
            // the global sound volume changes back over time and does not jump.
            Assert.InRange(SoundManager.GlobalSoundVolume, 0.1f, 0.9f);
            Engine.Run(2f);
            Assert.Equal(1f, SoundManager.GlobalSoundVolume);

            SoundManager.GlobalMusicVolume = 0;
            Assert.Equal(0, music.volume);
            SoundManager.GlobalMusicVolume = 1;
            // Build index 5 is level index 1, so the music switches to music1. Its volume is below
            // 0.5 after 1 s and settles at the MusicPlayer's Volume of 0.5 by 3.5 s.
            Load(100, buildIndex: 5);
            Engine.Run(1f);
            Assert.True(music.volume < 0.5f);
            Engine.Run(2.5f);
            Assert.Equal("music1", music.clip.name);
            Assert.Equal(0.5f, music.volume, 2);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void FullCarriagesAndCrashesVibrateAndSound()
        {
            // A target of 100 with 60 s keeps the level running long enough for the carriages to
            // fill.
            var level = Load(100, 60, blue: Direction.Backward);
            int vibrations = Handheld.VibrateCount;
            Assert.True(level.RunUntil(() => Playing("carriageFull"), 30));
            // Each full report, first a carriage and then the whole train, adds exactly one
            // vibration.
            Assert.Equal(++vibrations, Handheld.VibrateCount);
            Assert.True(level.RunUntil(() => Playing("trainFull"), 30));
            Assert.Equal(++vibrations, Handheld.VibrateCount);
            LevelScene.Drag(level.Red, new Vector3(level.Red.Position.x + 2.5f, -LevelScene.TrackY));
            Assert.True(level.RunUntil(() => Playing("caution"), 10));
            Assert.True(level.RunUntil(() => level.Results.Count > 0, 10));
            Assert.True(Playing("crash"));
            // Two more vibrations happen between the drag and the crash result.
            Assert.Equal(vibrations + 2, Handheld.VibrateCount);
            Assert.Empty(Engine.Errors);
        }
    }
}
