/*
 * Tests the tutorial scene at build index 3, which Register builds in code: a camera, a level and
 * input manager, two tracks, a red train spawned on the lower track, a normal and a tutorial
 * station spawner, the tutorial texts with a skip button, and hint animations. The main test plays
 * all five tutorial states by stepping frames and tapping or dragging the train. Along the way it
 * records each new state name and each text that becomes visible, then compares both against the
 * expected order. The second test checks that Skip loads build index 4.
 */
using System.Collections.Generic;
using System.Linq;
using Railways.PassengerSystem;
using Railways.PathConnectorClasses;
using Railways.SaveSystem;
using Railways.TutorialSystem;
using Railways.VehicleClasses;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Color = Railways.GameColorType.ColorType;

namespace Railways.Tests
{
    public class TutorialTests : GameTest
    {
        /// <summary>
        /// The tutorial's animation types are internal, so they are looked up by name in this
        /// assembly.
        /// </summary>
        static readonly System.Reflection.Assembly game = typeof(TutorialManager).Assembly;

        // The tutorial's animation prefabs (internal types): a sprite that follows the train.
        static Component Animation(string type)
        {
            // Builds a prefab with a SpriteRenderer and the named component, named after the type;
            // the Animations property later finds its clones through the OnVehicle(Clone) suffix.
            var t = game.GetType("Railways.TutorialSystem.Animations." + type);
            return Prefab.Build(type, go => go.AddComponent<SpriteRenderer>().gameObject.AddComponent(t)).GetComponent(t);
        }

        // Scene 3: two tracks, one red train on the lower one, the tutorial's UI, effects and spawners.
        static void Register()
        {
            // Every train gets two carriages; the main test expects the last one's carrier to be
            // full when the tutorial ends.
            var s = new LevelScene.Setup { Carriages = 2 };
            var train = LevelScene.TrainPrefab(Color.Red, s, LevelScene.CarriagePrefab(2), LevelScene.PulsePrefab());
            var station = LevelScene.StationPrefab(LevelScene.PassengerPrefab());
            var debris = LevelScene.DebrisPrefab();
            var connector = LevelScene.ConnectorPrefab();
            // The up and down hints use the same component type, so both appear as
            // DragOnVehicle(Clone).
            Component tap = Animation("TapOnVehicle"), up = Animation("DragOnVehicle"), down = Animation("DragOnVehicle");
            Engine.RegisterScene(3, "Tutorial", () =>
            {
                var cam = new GameObject("Main Camera") { tag = "MainCamera" };
                cam.transform.position = new Vector3(0, 0, -10);
                cam.AddComponent<Camera>().orthographicSize = 8;
                var level = new GameObject("Level");
                level.AddComponent<LevelManager>();
                level.AddComponent<InputManager>();
                LevelScene.Add<BasicSpawner>(level, "debrisPrefab", debris, "pathConnectorPrefab", connector);

                var a = LevelScene.Track("Track A", LevelScene.TrackY, true, VerticalDirection.Top);
                var b = LevelScene.Track("Track B", -LevelScene.TrackY, true, VerticalDirection.Bottom);
                var spawner = LevelScene.Add<TrainSpawner>(new GameObject("Trains"), "trains", new[] { new TrainSpawner.SpawnEntry { train = train, path = b, direction = Direction.Forward } });
                // StationType is a non-public nested type, so its single entry is created and its
                // fields are set through reflection.
                var type = typeof(StationSpawner).GetNestedType("StationType", System.Reflection.BindingFlags.NonPublic);
                var types = System.Array.CreateInstance(type, 1);
                types.SetValue(LevelScene.Set(System.Activator.CreateInstance(type), "Active", true, "color", Color.Blue, "count", 1), 0);
                var normal = LevelScene.Add<StationSpawner>(new GameObject("Stations"), "spawnPaths", new[] { a.GetComponent<PathStationSpawnSetting>() }, "stationTypes", types, "stationPrefab", station);
                // The tutorial spawner places red stations, with track B as its first path and
                // track A as its second.
                var tutorialStations = LevelScene.Add<TutorialStationSpawner>(new GameObject("Tutorial Stations"), "stationPrefab", station, "colorType", Color.Red,
                    "firstPath", b.GetComponent<PathStationSpawnSetting>(), "secondPath", a.GetComponent<PathStationSpawnSetting>());

                var canvas = new GameObject("Canvas");
                // Five texts named Text0 to Text4; the main test expects each to become visible
                // once, in that order.
                var texts = Enumerable.Range(0, 5).Select(i => LevelScene.Child(canvas, "Text" + i).AddComponent<TextMeshProUGUI>()).ToArray();
                var skip = LevelScene.Child(canvas, "Skip").AddComponent<Button>();
                var ui = LevelScene.Add<TutorialUI>(canvas, "texts", texts, "skipButton", skip);
                var effects = LevelScene.Add<TutorialVehicleEffects>(new GameObject("Effects"), "TapAnimationPrefab", tap, "DragUpAnimationPrefab", up, "DragDownAnimationPrefab", down);
                LevelScene.Add<TutorialManager>(new GameObject("Tutorial"), "UI", ui, "Effects", effects, "VehicleSpawner", spawner, "NormalStationSpawner", normal, "TutorialStationSpawner", tutorialStations);
            });
        }

        /// <summary>
        /// Names of texts that are currently visible, meaning active with non-zero alpha.
        /// </summary>
        static string[] Shown => Object.FindObjectsOfType<TextMeshProUGUI>().Where(x => x.gameObject.activeSelf && x.color.a > 0).Select(x => x.name).ToArray();

        /// <summary>
        /// Names of hint animation clones whose sprite has non-zero alpha.
        /// </summary>
        static string[] Animations => Object.FindObjectsOfType<SpriteRenderer>().Where(x => x.name.EndsWith("OnVehicle(Clone)") && x.color.a > 0).Select(x => x.name).ToArray();

        [Fact]
        public void FiveStepsRunInOrderDrivenByThePlayer()
        {
            Register();
            Engine.LoadSceneNow(3);
            var tutorial = Object.FindObjectOfType<TutorialManager>();
            var states = new List<string>();
            var texts = new List<string>();
            // Steps one 1/60 s frame at a time until done holds or seconds run out, recording each
            // state change and each newly visible text, then returns done.
            bool Run(System.Func<bool> done, float seconds = 15)
            {
                for (float t = 0; t < seconds && !done(); t += 1f / 60f)
                {
                    Engine.Step();
                    var state = tutorial.CurrentStateIndex < 0 ? null : tutorial.CurrentState.GetType().Name;
                    if (state != null && states.LastOrDefault() != state) states.Add(state);
                    foreach (var text in Shown.Except(texts)) texts.Add(text);
                }
                return done();
            }
            bool In(string state) => states.LastOrDefault() == state;

            // Within 2 s the first state shows only the tap hint. The tutorial is already saved as
            // played, and no station exists yet.
            Assert.True(Run(() => In("LearnStoping") && Animations.SequenceEqual(new[] { "TapOnVehicle(Clone)" }), 2));
            Assert.True(TimedModeLevelSave.HasPlayedTutorial);
            Assert.Null(Object.FindObjectOfType<Station>());
            var red = LevelScene.Level.TrainOf(Color.Red);
            // During the stopping step an upward drag creates no connector, but a tap still stops
            // red.
            LevelScene.Drag(red, red.Position + new Vector2(2.5f, 4));
            Assert.Empty(Object.FindObjectsOfType<PathConnector>());
            LevelScene.Tap(red);
            Assert.False(red.IsMoving);
            Assert.True(Run(() => In("LearnStopTimer") && Animations.Length == 0, 2));
            // A second tap restarts red and leads to the dragging state, which shows one drag
            // hint.
            LevelScene.Tap(red);
            Assert.True(red.IsMoving);
            Assert.True(Run(() => In("LearnDragging") && Animations.SequenceEqual(new[] { "DragOnVehicle(Clone)" }), 2));
            LevelScene.Drag(red, new Vector3(red.Position.x + 2.5f, LevelScene.TrackY));
            Assert.True(Run(() => In("LearnPassengerSystem") && Animations.Length == 0, 2));
            // The connector path done, a station spawns on the lower track and the drag-down hint shows.
            Assert.True(Run(() => Object.FindObjectOfType<Station>() && Animations.Length == 1));
            // The code waits for red to pass between x = -4.5 and -3 before dragging it down to
            // track B, which must clear the hint.
            Assert.True(Run(() => red.Position.x > -4.5f && red.Position.x < -3));
            LevelScene.Drag(red, new Vector3(red.Position.x + 2.5f, -LevelScene.TrackY));
            Assert.True(Run(() => Animations.Length == 0, 2));
            Assert.True(Run(() => In("FinishTutorial")));
            // The last carriage's carrier must be full when the final state finishes, after red is
            // dragged back up to track A.
            var last = red.GetComponentsInChildren<VehiclePassengerCarrier>().Last();
            bool finished = false;
            tutorial.CurrentState.OnStateFinish += () => finished = true;
            Assert.True(Run(() => red.Position.x > -4.5f && red.Position.x < -3));
            LevelScene.Drag(red, new Vector3(red.Position.x + 2.5f, LevelScene.TrackY));
            Assert.True(Run(() => finished));
            Assert.Equal(last.MaxPassenger, last.PassengerOnBoard);
            // Each state is recorded once, in order, and the texts appear in index order.
            Assert.Equal(new[] { "LearnStoping", "LearnStopTimer", "LearnDragging", "LearnPassengerSystem", "FinishTutorial" }, states);
            Assert.Equal(Enumerable.Range(0, 5).Select(i => "Text" + i), texts);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SkipLoadsLevelOne()
        {
            // Scene 3 and the level scenes are both registered so that Skip can load index 4;
            // after one Step a LevelManager exists and the TutorialManager is gone.
            Register();
            LevelScene.Register();
            Engine.LoadSceneNow(3);
            Engine.Run(0.5f);
            GameObject.Find("Skip").GetComponent<Button>().onClick.Invoke();
            Engine.Step();
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.NotNull(LevelManager.Instance);
            Assert.Null(Object.FindObjectOfType<TutorialManager>());
            Assert.Empty(Engine.Errors);
        }
    }
}
