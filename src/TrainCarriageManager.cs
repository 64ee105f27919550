/*
 * Builds and drives a train's chain of carriages. AddCarriages spawns Settings.CarriageCount
 * carriages under the train, lines each one up behind the one before, copies the shared movement
 * settings into it, and then starts passenger boarding. Boarding runs one carriage at a time in
 * index order: each full carriage hands over to the next, and the last one raises
 * OnAllCarriagesFull. vehicleSettings holds the direction, speed and acceleration shared by all
 * carriages, and setting any of those properties rewrites every carriage. ManageLoopBack makes
 * each carriage snap back behind its predecessor whenever it completes a normal path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Railways.VehicleClasses;
using Railways;
using System;
using Railways.PassengerSystem;
using DG.Tweening;

namespace Railways
{
    namespace VehicleClasses
    {
        namespace TrainSystem
        {
            public class TrainCarriageManager
            {
                Train train;
                List<TrainCarriage> carriageList;
                private CarriageSettings Settings;
                private VehicleSettings vehicleSettings;
                /// <summary>
                /// Counts only carriages actually created, so a missing prefab leaves the list
                /// shorter than CarriageCount.
                /// </summary>
                public int CarraiageCount { get { return carriageList.Count; } }
                public Action<TrainCarriage> OnTrainCarriageAdded { get; set; }
                /// <summary>
                /// Raised once the last carriage in the list reports full.
                /// </summary>
                public Action OnAllCarriagesFull { get; set; }
                #region Constructor
                public TrainCarriageManager(Train train,CarriageSettings settings)
                {
                    this.train = train;
                    Settings = settings;
                    // CarriageCount only sets the list's initial capacity; the carriages
                    // themselves are added later by AddCarriages.
                    carriageList = new List<TrainCarriage>( settings.CarriageCount);
                }
                #endregion

                #region Carriages Creation
                public void UpdateSettings(CarriageSettings settings)
                {
                    // Only replaces the settings used by later calls; carriages already spawned
                    // keep their placement and count.
                    Settings = settings;
                }
                public void AddCarriages()
                {
                    for (int i = 0; i < Settings.CarriageCount; i++)
                    {
                        CreateCarriage();
                    }
                    // Boarding is wired only after all carriages exist, so the full handler can
                    // look up the next carriage by index.
                    ActivateCarriagesPassengerCarrier();
                }
                private void CreateCarriage()
                {
                    if (Settings.CarriagePrefab)
                    {
                        TrainCarriage carriage = SpawnManager.Spawn<TrainCarriage>(Settings.CarriagePrefab, Vector3.zero, Quaternion.identity, train.transform);
                        // The number in the name is one-based, so the first carriage is Carriage
                        // 1.
                        carriage.name = string.Format("Carriage {0}", carriageList.Count + 1);
                        // PlaceCorrectly and SetProperties read carriageList.Count before the Add
                        // below, so both see this carriage's future index.
                        PlaceCorrectly(carriage);
                        SetProperties(carriage);
                        carriageList.Add(carriage);
                        OnTrainCarriageAdded?.Invoke(carriage);
                    }
                }
                private void PlaceCorrectly(TrainCarriage carriage)
                {
                    Transform last;
                    if (carriageList.Count == 0)
                        last = train.VehicleMovement.transform;
                    else
                        last = GetLastCarriage().Movement.transform;

                    // Each carriage sits DistanceBetweenCarriage behind its predecessor along the
                    // engine's right axis. For example, a predecessor at (4, 0), an engine facing
                    // +x and a distance of 1.5 give (2.5, 0).
                    Vector2 position = (Vector2)last.position - (Vector2)train.VehicleMovement.transform.right * Settings.DistanceBetweenCarriage;
                    carriage.transform.rotation = last.rotation;
                    carriage.transform.position = position;
                }
                private void SetProperties(TrainCarriage carriage)
                {
                    int i = carriageList.Count;
                    // i is this carriage's index. With CarriageCount 3, only the carriage with i 2
                    // gets true for the last-carriage flag.
                    carriage.Init(i, (i + 1) == Settings.CarriageCount);
                    VehicleMovement movement = carriage.Movement;
                    movement.CurrentPath = train.CurrentPath;
                    movement.CurrentDirection = vehicleSettings.direction;
                    movement.MaxSpeed = vehicleSettings.speed;
                    movement.Acceleration = vehicleSettings.acceraltion;
                    // Every carriage forwards its normal path completion to the shared
                    // OnLoopCompleted callback, so the callback fires once per carriage.
                    movement.OnNormalPathCompleted += () => vehicleSettings.OnLoopCompleted?.Invoke();
                }
                private void UpdateAllCarriagesSettings()
                {
                    for (int i = 0; i < CarraiageCount; i++)
                    {
                        UpdateCarriageSetting(GetCarriage(i));
                    }
                }
                private void UpdateCarriageSetting(TrainCarriage carriage)
                {
                    VehicleMovement movement = carriage.Movement;
                    movement.CurrentDirection = vehicleSettings.direction;
                    movement.MaxSpeed = vehicleSettings.speed;
                    movement.Acceleration = vehicleSettings.acceraltion;
                }

                [System.Serializable]
                public struct CarriageSettings
                {
                    public TrainCarriage CarriagePrefab;
                    public float DistanceBetweenCarriage;

                    [Range(1, 20)]
                    public int CarriageCount;
                }

                public struct VehicleSettings
                {
                    public Direction direction;
                    public float speed;
                    public float acceraltion;
                    /// <summary>
                    /// Optional callback, raised by SetProperties' handler whenever any carriage
                    /// completes a normal path.
                    /// </summary>
                    public Action OnLoopCompleted;
                }
                #endregion
                #region LoopBack

                public void ManageLoopBack()
                {
                    // With no LevelManager the handlers are still attached; only a level that
                    // exists but is inactive skips this. Each call adds another set of handlers.
                    if (LevelManager.Instance && !LevelManager.Instance.LevelActive)
                        return;
                    foreach (var trainCarriage in carriageList)
                    {
                        VehicleMovement movement = trainCarriage.Movement;
                        movement.OnNormalPathCompleted += () => LoopBackCarriage(trainCarriage);
                    }
                }
                private void LoopBackCarriage(TrainCarriage carriage)
                {
                    PlaceCorrectlyAfterLoop(carriage);
                    RefreshPathAfterLoop(carriage);
                }
                private void PlaceCorrectlyAfterLoop(TrainCarriage carriage)
                {
                    int index = carriage.CarriageIndex;
                    Transform transform;
                    if (index == 0)
                        transform = train.VehicleMovement.transform;
                    else
                        transform = GetCarriage(index - 1).Movement.transform;

                    // Unlike PlaceCorrectly, this uses the predecessor's own right axis, so the
                    // carriage lines up with the predecessor's current heading.
                    Vector2 position = (Vector2)transform.position - (Vector2)transform.right * Settings.DistanceBetweenCarriage;
                    carriage.transform.rotation = transform.rotation;
                    carriage.transform.position = position;
                }
                private void RefreshPathAfterLoop(TrainCarriage carriage)
                {
                    carriage.Movement.CurrentPath = carriage.Movement.CurrentPath;
                }
                #endregion
                #region  Passenger Carrier
                private void ActivateCarriagesPassengerCarrier()
                {
                    for (int i = 0; i < carriageList.Count; i++)
                    {
                        TrainCarriage carriage = carriageList[i];
                        carriage.OnCarriageFull += CarriageFull;
                    }
                    if (carriageList.Count > 0)
                        carriageList[0].StartTakingPassengers();
                }

                private void CarriageFull(TrainCarriage carriage)
                {
                    // CarriageIndex comes from Init and matches the list position, so it can index
                    // carriageList directly.
                    int index = carriage.CarriageIndex;
                    carriageList[index].StopPassengerEntry();
                    // With three carriages, carriage 0 full starts carriage 1, and carriage 1 full
                    // starts carriage 2. When carriage 2 fills, 3 is not below 3, so
                    // OnAllCarriagesFull is raised.
                    if (index + 1 < carriageList.Count)
                        carriageList[index + 1].StartTakingPassengers();
                    else
                        AllCarriageFull();
                }
                private void AllCarriageFull()
                {
                    OnAllCarriagesFull?.Invoke();
                }
                #endregion
                #region  Other Functions
                /// <summary>
                /// Each setter stores the value in vehicleSettings and immediately pushes
                /// direction, speed and acceleration to every carriage.
                /// </summary>
                public Direction MovementDirection { get { return vehicleSettings.direction; } set { vehicleSettings.direction = value; UpdateAllCarriagesSettings(); } }
                public float MaxSpeed { get { return vehicleSettings.speed; } set { vehicleSettings.speed = value; UpdateAllCarriagesSettings(); } }
                public float Acceleration { get { return vehicleSettings.acceraltion; } set {vehicleSettings.acceraltion = value; UpdateAllCarriagesSettings(); } }
                /// <summary>
                /// Toggles each carriage's own movement state separately.
                /// </summary>
                public void ToggleMovement()
                {
                    foreach (var c in carriageList)
                        c.Movement.ToggleMovement();
                }
                public void StartMovement()
                {
                    foreach (var c in carriageList)
                        c.Movement.StartMoving();
                }
                public void StopMovement()
                {
                    foreach (var c in carriageList)
                        c.Movement.StopMoving();
                }
                public TrainCarriage GetCarriage(int index)
                {
                    // Throws for any index outside 0 to CarraiageCount - 1.
                    return carriageList[index];
                }
                public TrainCarriage GetLastCarriage()
                {
                    // Returns null instead of throwing when no carriage was created.
                    if (carriageList.Count > 0)
                        return carriageList[carriageList.Count - 1];
                    else
                        return null;
                }
                #endregion
            }
        }
    }
}
