// Does Unity's part for one level of Railways: registers a level scene built in code, loads it as level 1,
// runs frames for a fixed game time, feeds a tap, a second tap and a drag, and prints what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Railways;
using Railways.Effects;
using Railways.Extra;
using Railways.PassengerSystem;
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using Railways.SaveSystem;
using Railways.SDK;
using Railways.UI;
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Color = Railways.GameColorType.ColorType;
using Track = Railways.PathClasses.Path;

// Program.cs uses three layers: paths go on 8 (MakeTrack), vehicle parts on 9 (Part) and
// passengers on 10. The carriage's PassengerMask is built as 1 << PassengerLayer = 1024, so it
// selects only the layer the passenger prefab is put on; change both together.
const int PathLayer = 8, VehicleLayer = 9, PassengerLayer = 10;
// PlayTime is 25 s, longer than the 20 s timeAlloted given to the level timer, so the final Until
// can outlast the allotted time; it still stops early once result is set.
const float PlayTime = 25f;
// Internal looks up the level's non-public types by name in this assembly.
var game = typeof(LevelManager).Assembly;

// Each run gets its own empty directory, because the 32 hex digits of a new GUID in "N" format are
// part of the name; it is set before any scene loads and deleted at the end.
Engine.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "railways-example-" + Guid.NewGuid().ToString("N"));
System.IO.Directory.CreateDirectory(Engine.DataPath);
// A fixed seed makes UnityEngine.Random give the same draws on every run.
UnityEngine.Random.InitState(7);

// ---- assets (what the level's prefabs hold) ----
var passenger = Prefab.Build("Passenger", go =>
{
    go.layer = PassengerLayer;
    go.AddComponent<CircleCollider2D>().isTrigger = true;
    // Set returns its target, so the MoveToTarget is configured inline and passed as the
    // passenger's moveToVehicle in a single expression.
    Set(go.AddComponent<Passenger>(), ("spriteRenderer", go.AddComponent<SpriteRenderer>()),
        ("moveToVehicle", Set(go.AddComponent<MoveToTarget>(), ("curve", AnimationCurve.Linear(0, 0, 1, 1)))));
}).GetComponent<Passenger>();
var station = Prefab.Build("Station", go => Set(go.AddComponent<Station>(), ("passengerPrefab", passenger))).GetComponent<Station>();
var carriage = Prefab.Build("Carriage", go =>
{
    // Part turns the carriage into a vehicle part (layer, tag, kinematic body, trigger collider)
    // and returns its VehicleMovement, which TrainCarriage receives as movement.
    var movement = Part(go);
    // Each carriage holds at most 3 passengers; with CarriageCount 2 that makes 6 seats per train.
    var carrier = Set(go.AddComponent<VehiclePassengerCarrier>(), ("maxPassenger", 3), ("PassengerMask", (LayerMask)(1 << PassengerLayer)));
    Set(go.AddComponent<TrainCarriage>(), ("movement", movement), ("carrier", carrier));
}).GetComponent<TrainCarriage>();
var connectorPath = Prefab.Build("Connector Path", go =>
{
    Set(go.AddComponent<Track>(), ("type", Track.Type.Connector));
    go.AddComponent<ConnectorPath>();
}).GetComponent<ConnectorPath>();
// Types not visible here are resolved through Internal. Activator.CreateInstance(type, true) also
// accepts a non-public parameterless constructor.
var dragable = Prefab.Build("Dragable Path", go => Set(go.AddComponent(Internal("PathConnectorClasses.DragablePath")),
    ("DragMarkerPrefab", Prefab.Build("Drag Marker", m => m.AddComponent<DragMarker>()).GetComponent<DragMarker>()),
    ("ConnectorPathPrefab", connectorPath),
    ("pathUpdate", Activator.CreateInstance(Internal("PathConnectorClasses.DragablePathUpdate"), true)),
    ("lineDrawer", Set(Activator.CreateInstance(Internal("PathConnectorClasses.DragablePathLineDrawer"), true),
        ("PathDrawerPrefab", Prefab.Build("Line", l => l.AddComponent<PathLineDrawer>()).GetComponent<PathLineDrawer>())))));
var pathConnector = Prefab.Build("Path Connector", go => Set(go.AddComponent<PathConnector>(),
    ("dragablePathPrefab", dragable.GetComponent(Internal("PathConnectorClasses.DragablePath"))))).GetComponent<PathConnector>();
var debris = Prefab.Build("Debris", go => go.AddComponent<DebrisEffect>()).GetComponent<DebrisEffect>();
// Each train prefab gets a colour, an "Engine" child made a part by Part, a Train with speed 2 and
// two carriages spaced 0.8 apart, and five more components added by type.
Train TrainPrefab(string name, Color color) => Prefab.Build(name, go =>
{
    Set(go.AddComponent<GameColorType>(), ("colorType", color));
    var engine = new GameObject("Engine");
    // Passing false keeps the engine's local position at zero, so it sits at the train's origin.
    engine.transform.SetParent(go.transform, false);
    Part(engine);
    Set(go.AddComponent<Train>(), ("Speed", 2f), ("CarriageSettings",
        new TrainCarriageManager.CarriageSettings { CarriagePrefab = carriage, DistanceBetweenCarriage = 0.8f, CarriageCount = 2 }));
    foreach (var t in new[] { typeof(TrainPathQueue), typeof(VehicleInputHandler), typeof(VehicleTapHandler), typeof(VehicleReachedEndPoint), typeof(VehiclePathConnectorHandler) })
        go.AddComponent(t);
}).GetComponent<Train>();
var redTrain = TrainPrefab("Red Train", Color.Red);
var blueTrain = TrainPrefab("Blue Train", Color.Blue);

// ---- the level scene: camera, two tracks, managers, spawners, UI ----
Engine.RegisterScene(4, "Level 1", () =>
{
    // Tagging the camera MainCamera lets Camera.main find it in Tap and Drag. An orthographic size
    // of 10 shows 20 world units vertically, which keeps both tracks at y = 2 and y = -2 in view.
    var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
    camera.orthographicSize = 10;
    // Both tracks run straight from x = -7 to x = 7; the top one is at y = 2.
    var top = MakeTrack("Track A", 2, VerticalDirection.Top);
    var bottom = MakeTrack("Track B", -2, VerticalDirection.Bottom);
    var level = new GameObject("Level");
    level.AddComponent<LevelManager>();
    Set(level.AddComponent<TimedModeProgressManager>(), ("passengerTarget", 9));
    Set(level.AddComponent<TimedModeLevelTimer>(), ("timeAlloted", 20f));
    level.AddComponent<InputManager>();
    Set(level.AddComponent<BasicSpawner>(), ("debrisPrefab", debris), ("pathConnectorPrefab", pathConnector));
    level.AddComponent<TimedModeLevelSave>();
    level.AddComponent<LevelAnalytics>();
    // The red train starts on Track A with no delay and the blue one on Track B with a delay of 2.
    Set(level.AddComponent<TrainSpawner>(), ("trains", new[]
    {
        new TrainSpawner.SpawnEntry { train = redTrain, path = top.GetPath(), direction = Direction.Forward, delay = 0 },
        new TrainSpawner.SpawnEntry { train = blueTrain, path = bottom.GetPath(), direction = Direction.Forward, delay = 2 },
    }));
    // StationType is a non-public nested type, so BindingFlags.NonPublic is needed to find it;
    // each entry is built with its parameterless constructor and then filled through Set.
    var stationType = typeof(StationSpawner).GetNestedType("StationType", BindingFlags.NonPublic);
    object Stations(Color c) => Set(Activator.CreateInstance(stationType), ("Active", true), ("color", c), ("count", 1));
    // Minimum and Maximum are both 3, so the passenger range has a single value.
    Set(new GameObject("Stations").AddComponent<StationSpawner>(), ("spawnPaths", new[] { top, bottom }), ("stationPrefab", station),
        ("stationTypes", new[] { Stations(Color.Red), Stations(Color.Blue) }), ("passengersOnStation", new Helper.RangeInt { Minimum = 3, Maximum = 3 }));
    var ui = new GameObject("Level UI");
    Set(ui.AddComponent<LevelUI>(), ("UIParent", ui.AddComponent<CanvasGroup>()), ("levelNumberText", ui.AddComponent<TextMeshProUGUI>()));
    var bar = new GameObject("Progress Bar");
    var flash = new GameObject("Flash");
    flash.transform.SetParent(bar.transform, false);
    Set(bar.AddComponent<LevelProgressUI>(), ("progressBar", bar.AddComponent<Image>()), ("flashImage", flash.AddComponent<Image>()));
    var timer = new GameObject("Timer");
    timer.AddComponent<Image>();
    timer.AddComponent(Internal("UI.LevelTimerUI"));
});

// ---- play ----
LevelResult? result = null;
// The handler is attached before the scene loads. Once result is non-null, every Until loop stops
// stepping.
LevelManager.OnLevelOverPersistent += r => result = r;
Say("Level 1 is loaded straight into the engine (build index 4). The licence gate (scene 0) is not passed: the licensing stand-in always refuses.");
// 4 is the build index the level scene was registered under above.
Engine.LoadSceneNow(4);
// These handlers are attached after the load, because the manager and timer are components of the
// scene built by the registered callback.
TimedModeProgressManager.Instance.OnProgressChanged += p => Say($"A passenger boarded: progress {p:P0}, stars {TimedModeProgressManager.Instance.StarCount}");
TimedModeLevelTimer.Instance.OnHalfTimeRemaining += () => Say("Timer: half the time left");
TimedModeLevelTimer.Instance.On5SecondRemaining += () => Say("Timer: 5 seconds left");

// Running to 3 s first lets the blue train's delay of 2 pass, so both trains should exist before
// they are looked up; First throws if one is missing.
Until(3);
var red = UnityEngine.Object.FindObjectsOfType<Train>().First(t => t.name.StartsWith("Red"));
var blue = UnityEngine.Object.FindObjectsOfType<Train>().First(t => t.name.StartsWith("Blue"));
Say($"Trains on the tracks: red on {red.CurrentPath.name} at x={red.Position.x:0.0}, blue on {blue.CurrentPath.name} at x={blue.Position.x:0.0}");
foreach (var s in UnityEngine.Object.FindObjectsOfType<Station>())
    Say($"{s.name} beside {s.Path.name} at x={s.transform.position.x:0.0}, {s.PassengersCount} passengers waiting");
red.VehicleMovement.OnCurrentPathChange += p => Say($"The red train's engine follows {p.name} from x={red.Position.x:0.0}");
Tap(red);
Say($"Player taps the red train: moving = {red.IsMoving}");
Until(5);
Tap(red);
Say($"Player taps the red train again: moving = {red.IsMoving}");
Until(6);
// The target is 2 units right of the red train at y = -2, which is the height of Track B.
Drag(red, new Vector3(red.Position.x + 2, -2));
Until(PlayTime);
// One more second is run after PlayTime.
Engine.Run(1);

var progress = TimedModeProgressManager.Instance;
Say($"Passengers boarded: {progress.Score} of 9 (red train {Aboard(red)}, blue train {Aboard(blue)}), stars {progress.StarCount}, " +
    $"timer {TimedModeLevelTimer.Instance.CurrentTime:0.0}s of {TimedModeLevelTimer.Instance.TimeAlloted}s");
// Level 1 is read with index 0, so the save's level index starts at zero.
Say(result == null ? "The level is still running." : $"Level over: {result}; stars saved for level 1: {TimedModeLevelSave.GetStarForLevel(0)}");
foreach (var e in Engine.Errors) Console.Error.WriteLine(e);
// The true argument deletes the temp directory together with everything written into it.
System.IO.Directory.Delete(Engine.DataPath, true);

// ---- helpers ----
void Say(string line) => Console.WriteLine($"[{Time.time,5:0.00}s] >> {line}");

// Steps the engine until game time reaches the target or the level ends; if the time has already
// passed, no step runs.
void Until(float time)
{
    while (Time.time < time && result == null) Engine.Step();
}

// A tap is a press at the vehicle's screen point, one step so the press is seen, a release, and
// then 0.1 s for the result to take effect.
void Tap(Vehicle vehicle)
{
    Engine.Press(Camera.main.WorldToScreenPoint(vehicle.Position));
    Engine.Step();
    Engine.Release();
    Engine.Run(0.1f);
}

// The press is held through one step, the move and 0.15 s before the release, so the input spans
// several frames as a drag.
void Drag(Vehicle vehicle, Vector3 to)
{
    Say($"Player drags from the red train to ({to.x:0.0}, {to.y:0.0}) on Track B, where the red passengers wait");
    Engine.Press(Camera.main.WorldToScreenPoint(vehicle.Position));
    Engine.Step();
    Engine.Move(Camera.main.WorldToScreenPoint(to));
    Engine.Run(0.15f);
    Engine.Release();
    Engine.Run(0.1f);
}

// Counts the passengers currently aboard, summed over all of the train's carriages.
int Aboard(Train train) => train.GetComponentsInChildren<TrainCarriage>().Sum(c => c.TotalPassenger);

PathStationSpawnSetting MakeTrack(string name, float y, VerticalDirection side)
{
    var go = new GameObject(name) { layer = PathLayer };
    // Each track has exactly two points, making it a straight line at height y.
    Set(go.AddComponent<Track>(), ("points", new List<Vector3> { new(-7, y, 0), new(7, y, 0) }));
    Set(go.AddComponent<PathEndPoints>(), ("leftEndPosition", 0.1f), ("rightEndPosition", 0.9f));
    return Set(go.AddComponent<PathStationSpawnSetting>(), ("SpawnSide", side));
}

// A moving, tappable, colliding part of a train (engine or carriage).
VehicleMovement Part(GameObject go)
{
    go.layer = VehicleLayer;
    go.tag = "Vehicle";
    // The body is kinematic, so code moves it and physics does not; it is there so the trigger
    // colliders report contacts.
    go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
    var collider = go.AddComponent<CircleCollider2D>();
    collider.isTrigger = true;
    collider.radius = 0.3f;
    Set(go.AddComponent<TrainCollision>(), ("collider", collider));
    go.AddComponent<TrainPartsInputHandler>();
    return go.AddComponent<VehicleMovement>();
}

// The name is prefixed with "Railways." and resolved in the game assembly.
Type Internal(string name) => game.GetType("Railways." + name);

// The target is boxed once so that every field write lands on the same object; for a struct such
// as a StationType entry, the returned unboxed copy carries all the writes, while for a class the
// box is just the reference.
T Set<T>(T target, params (string field, object value)[] fields)
{
    object boxed = target;
    foreach (var (field, value) in fields) Engine.SetField(boxed, field, value);
    return (T)boxed;
}
