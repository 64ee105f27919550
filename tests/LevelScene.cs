/*
 * Builds the timed level scene in code. The prefab factories mirror the game's prefabs. Register
 * wires them into a scene-building callback for Engine.RegisterScene, and Load registers, loads
 * and steps frames until the trains exist. Every component gets its serialized fields through Set,
 * which walks name/value pairs and hands each pair to Engine.SetField. Setup holds the tunable
 * numbers: some are read when Register builds prefabs and the rest each time the scene callback
 * runs. Level looks objects up in the running scene, and Tap and Drag turn world positions into
 * screen presses through the main camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Railways.Effects;
using Railways.Effects.VehicleEffects;
using Railways.Extra;
using Railways.PassengerSystem;
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using Railways.SaveSystem;
using Railways.Sound;
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;
using UnityEngine;
using Color = Railways.GameColorType.ColorType;
using Path = Railways.PathClasses.Path;

namespace Railways.Tests
{
    // The timed level scene (build index 4 = level 1) built in code as its Unity scene and prefabs hold it, and player input.
    public static class LevelScene
    {
        /// <summary>
        /// Layer indices shared by prefabs, tracks and masks. Masks are built as 1 &lt;&lt; layer,
        /// so VehicleLayer 9 gives mask 512 and PassengerLayer 10 gives 1024.
        /// </summary>
        public const int PathLayer = 8, VehicleLayer = 9, PassengerLayer = 10;
        /// <summary>
        /// TrackY puts Track A at y = +2 and Track B at y = -2. TrackHalf is each track's
        /// half-length (world x from -7 to 7) and, scaled by 0.7, the x of the end-point animators
        /// (±4.9). LeftEnd and RightEnd go unchanged to PathEndPoints.
        /// </summary>
        public const float TrackY = 2f, TrackHalf = 7f, LeftEnd = 0.15f, RightEnd = 0.85f;

        /// <summary>
        /// Fields are read at two times. Speed, Carriages and CarriageCapacity are read when
        /// Register builds the prefabs. Seed, PassengerTarget, Time, StationTracks,
        /// PassengersPerStation, StationColors, BlueDirection and BlueDelay are read each time the
        /// scene callback runs, so changes made after Register reach only the second group.
        /// </summary>
        public class Setup
        {
            /// <summary>
            /// StationTracks above 1 also gives Track B a station spawn setting.
            /// PassengersPerStation is used as both ends of the spawner's range, so every station
            /// gets exactly that many.
            /// </summary>
            public int PassengerTarget = 4, Carriages = 2, CarriageCapacity = 2, PassengersPerStation = 2, StationTracks = 2, Seed = 1;
            /// <summary>
            /// A BlueDelay of 0 also makes Load wait for the blue train to appear, not just the red
            /// one.
            /// </summary>
            public float Time = 90f, Speed = 3f, BlueDelay;
            public Direction BlueDirection = Direction.Forward;
            /// <summary>
            /// Colors may repeat; StationTypes turns repeats into one active entry that carries a
            /// count.
            /// </summary>
            public Color[] StationColors = { Color.Red, Color.Blue };
        }

        /// <summary>
        /// The game assembly, used to reach types this file names only by string.
        /// </summary>
        static readonly System.Reflection.Assembly game = typeof(LevelManager).Assembly;

        /// <summary>
        /// Generic form of the reflection overload below, cast to T.
        /// </summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component => (T)Add(go, typeof(T), fields);

        /// <summary>
        /// Adds the component first, then applies the name/value pairs to it through Set.
        /// </summary>
        public static Component Add(GameObject go, Type type, params object[] fields) => Set(go.AddComponent(type), fields);

        // Serialized field values, as Unity's scene/prefab data sets them: name, value, name, value...
        public static T Set<T>(T target, params object[] fields)
        {
            // The loop stops while i + 1 < Length, so a trailing name without a value is skipped.
            // Every name must be a string or the cast throws.
            for (int i = 0; i + 1 < fields.Length; i += 2) Engine.SetField(target, (string)fields[i], fields[i + 1]);
            return target;
        }

        /// <summary>
        /// The child takes the parent's layer and tag. SetParent with false followed by
        /// localPosition places it at (x, y) relative to the parent.
        /// </summary>
        public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
        {
            var go = new GameObject(name) { layer = parent.layer, tag = parent.tag };
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// Trigger colliders report overlaps without physical pushing. Passengers use radius 0.2
        /// and vehicle parts use 0.35.
        /// </summary>
        static CircleCollider2D Trigger(GameObject go, float radius)
        {
            var c = go.AddComponent<CircleCollider2D>();
            c.radius = radius;
            c.isTrigger = true;
            return c;
        }

        /// <summary>
        /// 4410 samples at 44100 Hz make a 0.1 s mono clip that is not streamed.
        /// </summary>
        static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

        // ---- prefabs ----

        public static Passenger PassengerPrefab() => Prefab.Build("Passenger", go =>
        {
            // The passenger sits on layer 10 so the station mask and the carrier's PassengerMask
            // can find it.
            go.layer = PassengerLayer;
            Trigger(go, 0.2f);
            var move = Add<MoveToTarget>(go, "curve", AnimationCurve.Linear(0, 0, 1, 1));
            Add<Passenger>(go, "spriteRenderer", go.AddComponent<SpriteRenderer>(), "animator", go.AddComponent<Animator>(), "moveToVehicle", move);
        }).GetComponent<Passenger>();

        /// <summary>
        /// The station mask combines the path and passenger layers: 256 | 1024 = 1280.
        /// </summary>
        public static Station StationPrefab(Passenger passenger) => Prefab.Build("Station", go =>
            Add<Station>(go, "passengerPrefab", passenger, "mask", (LayerMask)(1 << PathLayer | 1 << PassengerLayer))).GetComponent<Station>();

        /// <summary>
        /// One carriage prefab is shared by both trains, with capacity fixed from Setup at Register
        /// time. The kinematic Rigidbody2D lets the trigger report overlaps while scripts do the
        /// moving.
        /// </summary>
        public static TrainCarriage CarriagePrefab(int capacity) => Prefab.Build("Carriage", go =>
        {
            go.layer = VehicleLayer;
            go.tag = "Vehicle";
            var move = go.AddComponent<VehicleMovement>();
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            var col = Trigger(go, 0.35f);
            go.AddComponent<SpriteRenderer>();
            // The carrier searches 2 units around it for passenger-layer colliders only (mask
            // 1024).
            var carrier = Add<VehiclePassengerCarrier>(go, "maxPassenger", capacity, "SearchRadius", 2f, "PassengerMask", (LayerMask)(1 << PassengerLayer));
            Add<TrainCarriage>(go, "movement", move, "carrier", carrier, "debug", false);
            Add<TrainCollision>(go, "collider", col);
            go.AddComponent<TrainPartsInputHandler>();
        }).GetComponent<TrainCarriage>();

        public static PulseEffect PulsePrefab() => Prefab.Build("Pulse", go =>
        {
            go.AddComponent<LineRenderer>();
            go.AddComponent<PulseEffect>();
        }).GetComponent<PulseEffect>();

        /// <summary>
        /// The prefab is named after the color, for example "Red Train". The root holds the train
        /// logic, and an "Engine" child is the part that moves and collides.
        /// </summary>
        public static Train TrainPrefab(Color color, Setup s, TrainCarriage carriage, PulseEffect pulse) => Prefab.Build(color + " Train", go =>
        {
            go.tag = "Vehicle";
            var engine = Child(go, "Engine");
            // Set after Child, because Child copied the root's layer, which is still the default
            // here.
            engine.layer = VehicleLayer;
            engine.AddComponent<VehicleMovement>();
            engine.AddComponent<Rigidbody2D>().isKinematic = true;
            var col = Trigger(engine, 0.35f);
            engine.AddComponent<SpriteRenderer>();
            Add<TrainCollision>(engine, "collider", col);
            engine.AddComponent<TrainPartsInputHandler>();

            Add<TrainMovingSound>(go, "moveSFX", Clip("move")); // before Train, so it hears the train's first start
            // Carriage count comes from Setup, spaced 0.8 apart. Both trains share the same
            // carriage and pulse prefabs.
            Add<Train>(go, "Speed", s.Speed, "Acceleration", 3f, "CarriageSettings", new TrainCarriageManager.CarriageSettings
            {
                CarriagePrefab = carriage,
                DistanceBetweenCarriage = 0.8f,
                CarriageCount = s.Carriages,
            });
            Add<GameColorType>(go, "colorType", color);
            go.AddComponent<TrainPathQueue>();
            go.AddComponent<VehicleInputHandler>();
            go.AddComponent<VehicleTapHandler>();
            go.AddComponent<VehiclePathConnectorHandler>();
            go.AddComponent<VehicleExitEffectHandler>();
            go.AddComponent<TrainReachedStartPoint>();
            go.AddComponent<VehicleReachedEndPoint>();
            Add<VehiclePulseDrawer>(go, "pulsePrefab", pulse);
            // Looks for vehicle-layer colliders (mask 512) within 0.3 units.
            Add<VehicleDetection>(go, "searchRadius", 0.3f, "vehicleMask", (LayerMask)(1 << VehicleLayer));
            go.AddComponent<TrainHapticHandler>();
            Add<VehicleSounds>(go, "Stop", Clip("stop"), "Go", Clip("go"), "PulseSound", Clip("pulse"), "Crash", new[] { Clip("crash") }, "Caution", new[] { Clip("caution") });
            Add<TrainCarriagesFullEffect>(go, "carriageFullSFX", Clip("carriageFull"), "trainFullSFX", Clip("trainFull"));
            go.AddComponent<TrainStationSpawnStopper>();
        }).GetComponent<Train>();

        public static DebrisEffect DebrisPrefab() => Prefab.Build("Debris", go =>
        {
            // Four pieces at the corners: an even i gives x = +0.2 and i < 2 gives y = +0.2. So
            // Piece0 is at (0.2, 0.2), Piece1 at (-0.2, 0.2), Piece2 at (0.2, -0.2) and Piece3 at
            // (-0.2, -0.2).
            var pieces = Enumerable.Range(0, 4).Select(i => Child(go, "Piece" + i, i % 2 == 0 ? 0.2f : -0.2f, i < 2 ? 0.2f : -0.2f).AddComponent<SpriteRenderer>()).ToArray();
            Add<DebrisEffect>(go, "pieces", pieces);
        }).GetComponent<DebrisEffect>();

        // PathConnector -> DragablePath (pooled; its update and line drawer are serialized classes) -> ConnectorPath.
        public static PathConnector ConnectorPrefab()
        {
            // Built first, because the DragablePathLineDrawer instance below stores it as
            // PathDrawerPrefab.
            var lineDrawer = Prefab.Build("PathLineDrawer", go =>
            {
                go.AddComponent<LineRenderer>();
                go.AddComponent<PathLineDrawer>();
            }).GetComponent<PathLineDrawer>();
            var connectorPath = Prefab.Build("ConnectorPath", go =>
            {
                Add<Path>(go, "type", Path.Type.Connector);
                go.AddComponent<ConnectorPath>();
                var line = go.AddComponent<PerformantLineRenderer>();
                Add<PathSpriteCreator>(go, "line", line, "FadeDuration", 0.5f, "lineColor", UnityEngine.Color.white);
                Child(go, "DragMarker").AddComponent<DragMarker>().gameObject.AddComponent<SpriteRenderer>();
            }).GetComponent<ConnectorPath>();
            // DragablePath and its two helper classes are reached by name.
            // Activator.CreateInstance with nonPublic true works even without a public
            // constructor. The helper instances are plain objects assigned to serialized fields.
            var dragableType = game.GetType("Railways.PathConnectorClasses.DragablePath");
            var dragable = Prefab.Build("DragablePath", go => Add(go, dragableType,
                "ConnectorPathPrefab", connectorPath,
                "pathUpdate", Activator.CreateInstance(game.GetType("Railways.PathConnectorClasses.DragablePathUpdate"), true),
                "lineDrawer", Set(Activator.CreateInstance(game.GetType("Railways.PathConnectorClasses.DragablePathLineDrawer"), true), "PathDrawerPrefab", lineDrawer)));
            // The connector stores the DragablePath component itself, fetched again from the built
            // object by its runtime type.
            return Prefab.Build("PathConnector", go => Add<PathConnector>(go, "dragablePathPrefab", dragable.GetComponent(dragableType))).GetComponent<PathConnector>();
        }

        // ---- scene ----

        // A Normal track along y, entering at x = -TrackHalf, with end points, station spawn side and a collider on the path layer.
        public static Path Track(string name, float y, bool stations, PassengerSystem.VerticalDirection side)
        {
            // The root sits on the path layer so the station mask and the edge collider see the
            // track. The points are local, so the track spans world x from -7 to 7 at height y.
            var go = new GameObject(name) { layer = PathLayer };
            go.transform.position = new Vector3(0, y, 0);
            var points = new List<Vector3> { new Vector3(-TrackHalf, 0, 0), new Vector3(0, 0, 0), new Vector3(TrackHalf, 0, 0) };
            var path = Add<Path>(go, "points", points);
            Add<PathEndPoints>(go, "leftEndPosition", LeftEnd, "rightEndPosition", RightEnd);
            // Only tracks given stations get a PathStationSpawnSetting; Register later keeps just
            // those tracks as spawn paths.
            if (stations) Add<PathStationSpawnSetting>(go, "SpawnSide", side);
            Add<EndPointAnimatorHandler>(go, "leftAnimator", Child(go, "Left", -TrackHalf * 0.7f).AddComponent<Animator>(), "rightAnimator", Child(go, "Right", TrackHalf * 0.7f).AddComponent<Animator>());
            // The collider follows the same three points, taken as Vector2.
            go.AddComponent<EdgeCollider2D>().points = points.Select(p => (Vector2)p).ToArray();
            return path;
        }

        /// <summary>
        /// Builds an array of StationSpawner's non-public nested StationType, one entry per listed
        /// color. Only the first occurrence of a color is Active, and each entry carries that
        /// color's total count. For example, {Red, Blue, Red} gives Red (active, 2), Blue (active,
        /// 1) and Red (inactive, 2).
        /// </summary>
        static object StationTypes(Color[] colors)
        {
            var type = typeof(StationSpawner).GetNestedType("StationType", System.Reflection.BindingFlags.NonPublic);
            var result = Array.CreateInstance(type, colors.Length);
            for (int i = 0; i < colors.Length; i++)
            {
                int already = colors.Take(i).Count(c => c == colors[i]);
                result.SetValue(Set(Activator.CreateInstance(type), "name", colors[i].ToString(), "Active", already == 0, "color", colors[i], "count", colors.Count(c => c == colors[i])), i);
            }
            return result;
        }

        /// <summary>
        /// The prefabs are built once, eagerly. Every later load of this build index reuses them,
        /// while the callback rebuilds the scene objects. The scene is named "Level " + (index -
        /// 3), so index 4 is "Level 1".
        /// </summary>
        public static void Register(int buildIndex = 4, Action extra = null, Setup setup = null)
        {
            var s = setup ?? new Setup();
            var pulse = PulsePrefab();
            var carriage = CarriagePrefab(s.CarriageCapacity);
            var red = TrainPrefab(Color.Red, s, carriage, pulse);
            var blue = TrainPrefab(Color.Blue, s, carriage, pulse);
            var station = StationPrefab(PassengerPrefab());
            var debris = DebrisPrefab();
            var connector = ConnectorPrefab();

            Engine.RegisterScene(buildIndex, "Level " + (buildIndex - 3), () =>
            {
                // Reseeding on every load gives each reload the same random sequence for the same
                // Seed.
                UnityEngine.Random.InitState(s.Seed);
                // Tagged MainCamera so Camera.main in ScreenOf finds it. At z = -10 with
                // orthographic size 8, it shows y from -8 to 8.
                var cam = new GameObject("Main Camera") { tag = "MainCamera" };
                cam.transform.position = new Vector3(0, 0, -10);
                cam.AddComponent<Camera>().orthographicSize = 8;

                // All the level managers share one GameObject named "Level"; UI code finds it by
                // that name.
                var level = new GameObject("Level");
                level.AddComponent<LevelManager>();
                Add<TimedModeProgressManager>(level, "passengerTarget", s.PassengerTarget);
                Add<TimedModeLevelTimer>(level, "timeAlloted", s.Time);
                level.AddComponent<InputManager>();
                Add<BasicSpawner>(level, "debrisPrefab", debris, "pathConnectorPrefab", connector);
                level.AddComponent<TimedModeLevelSave>();

                var a = Track("Track A", TrackY, true, PassengerSystem.VerticalDirection.Top);
                var b = Track("Track B", -TrackY, s.StationTracks > 1, PassengerSystem.VerticalDirection.Bottom);

                // Where(p => p) uses Unity's bool conversion to drop tracks without a
                // PathStationSpawnSetting.
                Add<StationSpawner>(new GameObject("Stations"),
                    "spawnPaths", new[] { a, b }.Select(p => p.GetComponent<PathStationSpawnSetting>()).Where(p => p).ToArray(),
                    "stationTypes", StationTypes(s.StationColors),
                    "stationPrefab", station,
                    "passengersOnStation", new Helper.RangeInt { Minimum = s.PassengersPerStation, Maximum = s.PassengersPerStation });

                // Red always leaves at once, going Forward on Track A. Blue uses Setup's direction
                // and delay on Track B.
                Add<TrainSpawner>(new GameObject("Trains"), "vehicleMask", (LayerMask)(1 << VehicleLayer), "trains", new[]
                {
                    new TrainSpawner.SpawnEntry { train = red, path = a, direction = Direction.Forward },
                    new TrainSpawner.SpawnEntry { train = blue, path = b, direction = s.BlueDirection, delay = s.BlueDelay },
                });
                // Runs last, after "Level" and "Trains" exist, so extra objects can find them by
                // name.
                extra?.Invoke();
            });
        }

        // Registers and loads the level, then runs frames until the trains are out.
        public static Level Load(Setup setup = null, int buildIndex = 4, Action extra = null)
        {
            // Register must come first so the build index has a scene to load.
            Register(buildIndex, extra, setup);
            Engine.LoadSceneNow(buildIndex);
            var level = new Level();
            // Subscribed to this manager only. A reload creates a new LevelManager without this
            // handler.
            LevelManager.Instance.OnLevelOver += r => level.Results.Add(r);
            // Steps at most 10 frames. It stops once red exists and, if BlueDelay is 0, blue as
            // well. With a delay, only red is waited for. && binds tighter than ||, so the blue
            // check applies only when there is no delay.
            for (int i = 0; i < 10 && (!level.Red || (setup?.BlueDelay ?? 0) == 0 && !level.Blue); i++) Engine.Step();
            return level;
        }

        /// <summary>
        /// Each property searches the current scene every time it is read, so after a reload it
        /// returns the new objects.
        /// </summary>
        public class Level
        {
            public List<LevelResult> Results { get; } = new List<LevelResult>();
            public LevelManager Manager => LevelManager.Instance;
            public TimedModeProgressManager Progress => TimedModeProgressManager.Instance;
            public TimedModeLevelTimer Timer => TimedModeLevelTimer.Instance;
            public Path TrackA => GameObject.Find("Track A").GetComponent<Path>();
            public Path TrackB => GameObject.Find("Track B").GetComponent<Path>();
            public Train Red => TrainOf(Color.Red);
            public Train Blue => TrainOf(Color.Blue);
            public Station[] Stations => UnityEngine.Object.FindObjectsOfType<Station>();

            /// <summary>
            /// The first Train whose GameColorType matches, or null if none exists yet. Load's loop
            /// tests this null through Unity's bool conversion.
            /// </summary>
            public static Train TrainOf(Color color) => UnityEngine.Object.FindObjectsOfType<Train>().FirstOrDefault(t => t.GetComponent<GameColorType>().MyColorType == color);

            // Runs frames until the condition holds (true) or the time is up (false).
            public bool RunUntil(Func<bool> done, float seconds)
            {
                // Counts 1/60 s per step, so 4 seconds allows about 240 steps. done is checked
                // before each step and once more after the last step.
                for (float t = 0; t < seconds; t += 1f / 60f)
                {
                    if (done()) return true;
                    Engine.Step();
                }
                return done();
            }
        }

        // ---- player input (screen pixels through the main camera) ----

        public static Vector2 ScreenOf(Vector3 world) => Camera.main.WorldToScreenPoint(world);

        public static void Tap(Vehicle vehicle)
        {
            // Press and release one frame apart at the vehicle's screen point, then two more
            // frames before returning.
            Engine.Press(ScreenOf(vehicle.Position));
            Engine.Step();
            Engine.Release();
            Engine.Step();
            Engine.Step();
        }

        // Press on the vehicle, move onto `world` (far enough to be a drag), hold a few frames, release.
        public static void Drag(Vehicle vehicle, Vector3 world, int holdFrames = 4)
        {
            // The press starts on the vehicle, and the move to world's screen point comes one
            // frame later.
            Engine.Press(ScreenOf(vehicle.Position));
            Engine.Step();
            Engine.Move(ScreenOf(world));
            for (int i = 0; i < holdFrames; i++) Engine.Step();
            // Release comes after holdFrames frames at the target, followed by two frames as in
            // Tap.
            Engine.Release();
            Engine.Step();
            Engine.Step();
        }
    }
}
