/*
 * Drives a train made of a front VehicleMovement plus a chain of carriages run by a
 * TrainCarriageManager. Awake finds the front movement among the children and builds the manager
 * from the serialized settings. It then copies speed and acceleration into both. Start adds the
 * carriages and sets up their loop-back before running the base start. Direction, speed,
 * acceleration and start, stop and toggle calls are passed on to the manager so the carriages stay
 * in step with the front. When the front finishes a normal path, it is moved back to that path's
 * start.
 */
using Helper;
using Railways.PathClasses;
using System;
using UnityEngine;

namespace Railways.VehicleClasses.TrainSystem
{
    public class Train : Vehicle 
    {
        public TrainCarriageManager CarriageManager { get; private set; }

        [Header("Carriage Settings")]
        [SerializeField] 
        private TrainCarriageManager.CarriageSettings CarriageSettings;

        public override Direction MovementDirection 
        {
            get => base.MovementDirection; 
            set 
            {
                base.MovementDirection = value;
                // The carriages take the same direction as the front, so the whole train reverses
                // together.
                CarriageManager.MovementDirection = value;
            }
        }

        public VehicleMovement FrontCarriage 
        {
            get => movement;
        }

        public override Vector2 Position => movement.transform.position;
        public override Vector2 ForwardDirection { get => movement.transform.right; }
        public override Vector2 FrontPosition { get => movement.transform.TransformPoint(new Vector3(0.3f, 0, 0));}

        /// <summary>
        /// Raised at the end of Awake, after the manager exists. Because it fires in Awake, it only
        /// reaches handlers attached before this component's Awake runs.
        /// </summary>
        public Action OnCarriageManagerInitialized { get; set; }
        public Action OnCarriageAdded { get; set; }


        protected override void Awake() 
        {
            movement = transform.GetComponentInChildren<VehicleMovement>();
            CarriageManager = new TrainCarriageManager(this, CarriageSettings);
            
            movement.MaxSpeed = Speed;
            movement.Acceleration = Acceleration;
            CarriageManager.MaxSpeed = Speed;
            CarriageManager.Acceleration = Acceleration;

            movement.OnNormalPathCompleted += LoopBackToStart;

            OnCarriageManagerInitialized?.Invoke();
        }

        protected override void Start()
        {
            // Carriages are added in Start rather than Awake, so other components' Awake has
            // already run. For example, TrainPathQueue subscribes to the manager's carriage-added
            // event in its Awake.
            CarriageManager.AddCarriages();
            CarriageManager.ManageLoopBack();
            OnCarriageAdded?.Invoke();
            
            base.Start();
        }

        public override void UpdateSpeed(float speed)
        {
            base.UpdateSpeed(speed);

            // The null check covers calls that arrive before Awake has created the manager.
            if (CarriageManager != null) 
            {
                CarriageManager.MaxSpeed = Speed;
            }
        }

        public override void UpdateAcceleration(float acceleration)
        {
            base.UpdateAcceleration(acceleration);

            if (CarriageManager != null) 
            {
                CarriageManager.Acceleration = acceleration;
            }
        }

        protected void LoopBackToStart() 
        {
            // When a level manager exists and its level is no longer active, the train stays where
            // it stopped.
            if (LevelManager.Instance && !LevelManager.Instance.LevelActive) 
            {
                return;
            }

            // Forward travel restarts at the path's beginning (time 0) and backward travel at its
            // end (time 1). The rotation below faces against the path direction at that point.
            int pointIndex = MovementDirection == Direction.Forward ? 0 : 1;

            movement.transform.position = CurrentPath.GetPathPoints().GetPointAtTime(pointIndex);
            movement.transform.rotation = RotationHelper.LookTowards2D(-CurrentPath.GetPathPoints().GetDirectionAtTime(pointIndex));
            
            CurrentPath = movement.CurrentPath;
        }

        public void UpdateCarriageCount(int count) 
        {
            CarriageSettings.CarriageCount = count;
            CarriageManager.UpdateSettings(CarriageSettings);
        }

        public override void ToggleMovement()
        {
            CarriageManager.ToggleMovement();
            base.ToggleMovement();
        }

        public override void StartMoving()
        {
            CarriageManager.StartMovement();
            base.StartMoving();
        }

        public override void StopMoving()
        {
            CarriageManager.StopMovement();
            base.StopMoving();
        }
    }
}
