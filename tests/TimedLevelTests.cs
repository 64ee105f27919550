/*
 * Plays the timed level through LevelScene, which loads two tracks, a red and a blue train and
 * stations, and exposes them together with the progress, the timer, the manager and the recorded
 * results. Each setup varies the passenger target, the time limit, station placement or blue's
 * direction. The tests advance simulated time with Engine.Run or level.RunUntil and act only
 * through Tap and Drag at train positions, as a player would. They cover running along and between
 * tracks, stopping and the automatic restart, boarding and scoring, the win, time-out and crash
 * endings, and the saved stars.
 */
using System.Collections.Generic;
using System.Linq;
using Railways.Effects;
using Railways.PassengerSystem;
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using Railways.SaveSystem;
using Railways.VehicleClasses;
using Railways.VehicleClasses.TrainSystem;
using UnityEngine;
using Xunit;
using Red = Railways.GameColorType.ColorType;

namespace Railways.Tests
{
    // The timed level (build index 4) played through taps and drags on the trains.
    public class TimedLevelTests : GameTest
    {
        /// <summary>
        /// A target of 100 keeps progress far from full during the short runs that use this setup.
        /// </summary>
        static LevelScene.Setup Endless() => new LevelScene.Setup { PassengerTarget = 100 };

        // Two red stations, both beside track A (red's track): red alone fills up.
        static LevelScene.Setup RedStationsOnA(int target, float time = 90f) =>
            new LevelScene.Setup { PassengerTarget = target, Time = time, StationTracks = 1, StationColors = new[] { Red.Red, Red.Red } };

        /// <summary>
        /// A point 2.5 units ahead of the vehicle at track B's height (-TrackY); dragging a train
        /// there asks for a switch onto track B.
        /// </summary>
        static Vector2 OnTrackB(Vehicle v, float ahead = 2.5f) => new Vector2(v.Position.x + ahead, -LevelScene.TrackY);

        [Fact]
        public void TrainsEnterPassBothEndPointsAndLoopBackWithCarriagesBehind()
        {
            // Both trains start left of x = -6.5, and blue sits at track B's height.
            var level = LevelScene.Load(Endless());
            var red = level.Red;
            string seen = "";
            red.GetComponent<TrainReachedStartPoint>().OnReachedStartPoint += () => seen += "S";
            red.GetComponent<VehicleReachedEndPoint>().OnReachedEndPoint += () => seen += "E";
            Assert.True(red.Position.x < -6.5f && level.Blue.Position.x < -6.5f);
            Assert.Equal(-LevelScene.TrackY, level.Blue.Position.y, 2);

            // maxX keeps the furthest x red has reached. Once red is more than 5 units behind that
            // peak it has come round, and the next asserts require the peak to lie past track A's
            // right end point with red back left of -6.5 on track A.
            float maxX = red.Position.x;
            Assert.True(level.RunUntil(() => (maxX = Mathf.Max(maxX, red.Position.x)) - red.Position.x > 5f, 8f));
            Assert.True(maxX > level.TrackA.GetComponent<PathEndPoints>().RightPosition.x);
            Assert.True(red.Position.x < -6.5f);
            Assert.Same(level.TrackA, red.CurrentPath);
            // The start point event fires before the end point event, so seen begins with SE.
            Assert.StartsWith("SE", seen);

            Engine.Run(1f);
            // The engine is followed by two carriages, front to back. Each carriage must be 0.6 to
            // 1 unit behind the part ahead of it in x and sit at track A's height.
            var parts = new[] { red.Position }.Concat(red.GetComponentsInChildren<TrainCarriage>().Select(c => (Vector2)c.transform.position)).ToArray();
            Assert.Equal(3, parts.Length);
            for (int i = 1; i < parts.Length; i++)
            {
                Assert.InRange(parts[i - 1].x - parts[i].x, 0.6f, 1f);
                Assert.Equal(LevelScene.TrackY, parts[i].y, 2);
            }
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TapStopsAndStartsATrainAndAStoppedTrainRestartsByItself()
        {
            var level = LevelScene.Load(Endless());
            var red = level.Red;
            // After one second a tap stops red only. The 0.05 tolerance over the next second
            // allows no more than drift.
            Engine.Run(1f);
            LevelScene.Tap(red);
            Assert.False(red.IsMoving);
            Assert.True(level.Blue.IsMoving);
            Engine.Run(1f);
            float x = red.Position.x;
            Engine.Run(1f);
            Assert.InRange(red.Position.x - x, 0f, 0.05f);

            LevelScene.Tap(red);
            Assert.True(red.IsMoving);
            // Stopped a second time, red must not restart before AngryThreshold minus 0.2 s, yet
            // must restart within the following 0.4 s and then be angry. The restart comes from
            // the tap handler's threshold, not from input.
            LevelScene.Tap(red);
            Assert.False(red.IsMoving);
            Assert.False(level.RunUntil(() => red.IsMoving, VehicleTapHandler.AngryThreshold - 0.2f));
            Assert.True(level.RunUntil(() => red.IsMoving, 0.4f));
            Assert.True(red.GetComponent<VehicleTapHandler>().IsAngry);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void DragOntoTheOtherTrackSwitchesEngineAndEachCarriageWhereTheConnectorStarts()
        {
            var level = LevelScene.Load(Endless());
            var red = level.Red;
            // After 2.5 s the carriages are on the track; each one records its position whenever
            // its path changes to a connector.
            Engine.Run(2.5f);
            var carriages = red.GetComponentsInChildren<TrainCarriage>();
            var switchedAt = new Vector2[carriages.Length];
            for (int i = 0; i < carriages.Length; i++)
            {
                // k copies i so that each handler writes its own slot instead of sharing the loop
                // variable.
                int k = i;
                carriages[k].Movement.OnCurrentPathChange += p => { if (p.PathType == Path.Type.Connector) switchedAt[k] = carriages[k].transform.position; };
            }

            // The drag must create a connector that starts within 0.5 of the engine. Every
            // carriage has to switch within 0.6 of that start, and all must be on track B within 6
            // s.
            LevelScene.Drag(red, OnTrackB(red));
            var connector = red.CurrentPath;
            Assert.Equal(Path.Type.Connector, connector.PathType);
            Vector2 start = connector.GetPathPoints().GetPointAtTime(0);
            Assert.True(Vector2.Distance(start, red.Position) < 0.5f);
            Assert.True(level.RunUntil(() => carriages.All(c => c.Movement.CurrentPath == level.TrackB), 6f));
            Assert.Same(level.TrackB, red.CurrentPath);
            Assert.All(switchedAt, at => Assert.True(Vector2.Distance(at, start) < 0.6f, at.ToString()));
            // A second later the connector has been destroyed; == null relies on Unity's
            // comparison that treats destroyed objects as null.
            Engine.Run(1f);
            Assert.True(connector == null);

            // A drag toward y = -7 must keep red on track B and leave no ConnectorPath or
            // PathConnector in the scene.
            LevelScene.Drag(red, new Vector2(red.Position.x + 2f, -7f));
            Engine.Run(0.5f);
            Assert.Same(level.TrackB, red.CurrentPath);
            Assert.Empty(Object.FindObjectsOfType<ConnectorPath>());
            Assert.Empty(Object.FindObjectsOfType<PathConnector>());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PassingTrainBoardsItsColourIntoCarriagesInTurnAndAFullTrainBlocksItsStations()
        {
            // With target 6 and two red stations on track A, half a second lets passengers spawn
            // one unit above the track. Every passenger of one station must be more than one unit
            // from every passenger of the other.
            var level = LevelScene.Load(RedStationsOnA(6));
            Engine.Run(0.5f);
            var spots = level.Stations.Select(s => s.GetComponentsInChildren<Passenger>().Select(p => (Vector2)p.transform.position).ToArray()).ToArray();
            Assert.Equal(2, spots.Length);
            Assert.All(spots.SelectMany(s => s), p => Assert.Equal(LevelScene.TrackY + 1, p.y, 2));
            Assert.All(spots[0], a => Assert.All(spots[1], b => Assert.True(Vector2.Distance(a, b) > 1f)));

            // Each boarding records the carriage index and the passenger's distance from that
            // carriage.
            var boarded = new List<(int carriage, float distance)>();
            foreach (var c in level.Red.GetComponentsInChildren<TrainCarriage>())
                c.carrier.OnPassengerBoarded += p => boarded.Add((c.CarriageIndex, Vector3.Distance(p.transform.position, c.transform.position)));
            // Four boardings in carriage order 0, 0, 1, 1, each placed on its carriage. A score of
            // 4 against a target of 6 gives progress 4/6 and 2 stars.
            Assert.True(level.RunUntil(() => boarded.Count == 4, 10f));
            Assert.Equal(new[] { 0, 0, 1, 1 }, boarded.Select(b => b.carriage));
            Assert.All(boarded, b => Assert.True(b.distance < 0.01f));
            Assert.Equal((4, 2), (level.Progress.Score, level.Progress.StarCount));
            Assert.Equal(4f / 6, level.Progress.Progess, 3);

            // Three more seconds empty one station, yet the score stays at 4 and no result is
            // recorded, because the full train blocks further boarding.
            Engine.Run(3f);
            Assert.Contains(level.Stations, s => s.PassengersCount == 0);
            Assert.Equal(4, level.Progress.Score);
            Assert.Empty(level.Results);
            Assert.Empty(Engine.Errors);
        }

        // A station placed again with more passengers than its first placement still empties.
        [Fact]
        public void AStationPlacedAgainWithMorePassengersStillEmpties()
        {
            // MaxPassengers is raised to 3 before the station is moved and respawned; despawning
            // all of its passengers must still raise OnStationEmpty.
            var level = LevelScene.Load(RedStationsOnA(100));
            Engine.Run(0.5f);
            var station = level.Stations[0];
            bool emptied = false;
            station.OnStationEmpty += () => emptied = true;
            station.MaxPassengers = 3;
            station.MoveStationTo(station.Path, 0.5f);
            station.SpawnPassengers();
            Engine.Run(0.5f);
            station.DespawnAllPassengers();
            Assert.True(emptied);
        }

        [Fact]
        public void FullProgressWinsOnceStopsInputAndSavesTheStars()
        {
            // Target 4 must give a single Win within 10 s, save 3 stars for level 0 and raise the
            // total from 0 to 3.
            var level = LevelScene.Load(RedStationsOnA(4));
            Assert.Equal(0, TimedModeLevelSave.TotalStars);
            Assert.True(level.RunUntil(() => level.Results.Count > 0, 10f));
            Assert.Equal(new[] { LevelResult.Win }, level.Results);
            Assert.Equal(3, TimedModeLevelSave.GetStarForLevel(0));
            Assert.Equal(3, TimedModeLevelSave.TotalStars);

            var blue = level.Blue;
            // After the win the timer stays frozen and the score stays at 4. A tap no longer stops
            // blue, and a drag creates no connector, so blue stays on track B.
            float time = level.Timer.CurrentTime;
            LevelScene.Tap(blue);
            Assert.True(blue.IsMoving);
            LevelScene.Drag(blue, new Vector2(blue.Position.x + 2.5f, LevelScene.TrackY));
            Assert.Empty(Object.FindObjectsOfType<PathConnector>());
            Assert.Same(level.TrackB, blue.CurrentPath);
            Engine.Run(3f);
            Assert.Equal(time, level.Timer.CurrentTime);
            Assert.Equal(4, level.Progress.Score);

            // Calling LeavingLevel after the win must not add a second result.
            level.Manager.LeavingLevel();
            Assert.Single(level.Results);
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData(2f, LevelResult.TimeOut, 0)]
        [InlineData(3f, LevelResult.Win, 1)]
        public void TimeOutWinsWithTheStarsReachedOrLosesWithNone(float time, LevelResult result, int stars)
        {
            // With target 6, a 2 s limit ends in TimeOut with no stars, while 3 s reaches one star
            // and counts as a Win. Half time fires exactly once in both cases.
            var level = LevelScene.Load(RedStationsOnA(6, time));
            int half = 0;
            level.Timer.OnHalfTimeRemaining += () => half++;
            Assert.True(level.RunUntil(() => level.Results.Count > 0, time + 1f));
            Assert.Equal(new[] { result }, level.Results);
            Assert.Equal(stars, level.Progress.StarCount);
            Assert.Equal(stars, TimedModeLevelSave.GetStarForLevel(0));
            Assert.Equal(1, half);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SteeringOneTrainIntoTheOtherCrashesBothAndEndsTheLevel()
        {
            // Blue runs backward on track B, so red dragged onto B ahead of itself heads toward
            // blue.
            var level = LevelScene.Load(new LevelScene.Setup { PassengerTarget = 100, BlueDirection = Direction.Backward });
            Train red = level.Red, blue = level.Blue;
            Engine.Run(1f);
            // blue runs backward: the incoming arrow plays at the right end point, where it enters
            Assert.Equal(Animator.StringToHash("IncomingArrow"), level.TrackB.transform.Find("Right").GetComponent<Animator>().LastState);
            LevelScene.Drag(red, OnTrackB(red));
            // Crashed must be the only result. Every TrainCollision and both trains are disabled,
            // the debris lies within 1 unit of red, and a tap no longer changes blue.
            Assert.True(level.RunUntil(() => level.Results.Count > 0, 5f));
            Assert.Equal(new[] { LevelResult.Crashed }, level.Results);
            Assert.All(red.GetComponentsInChildren<TrainCollision>().Concat(blue.GetComponentsInChildren<TrainCollision>()), c => Assert.False(c.enabled));
            Assert.False(red.enabled || blue.enabled);
            var debris = Object.FindObjectsOfType<DebrisEffect>();
            Assert.NotEmpty(debris);
            Assert.All(debris, d => Assert.True(Vector2.Distance(d.transform.position, red.Position) < 1f));

            bool moving = blue.IsMoving;
            LevelScene.Tap(blue);
            Assert.Equal(moving, blue.IsMoving);
            Assert.Empty(Engine.Errors);
        }
    }
}
