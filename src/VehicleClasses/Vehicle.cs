/*
 * Holds a vehicle's speed and acceleration settings and forwards movement, path, direction and
 * event access to the VehicleMovement on the same object. Awake pushes the serialized values into
 * the movement, and Start sets it moving. VehicleDead fires the death event, clears its listeners
 * and disables this component.
 */
using System;
using Railways.PathClasses;
using UnityEngine;

namespace Railways.VehicleClasses
{

    public class Vehicle : MonoBehaviour, ISpawnable
    {
        [SerializeField] protected float Speed = 2f;
        [SerializeField] protected float Acceleration = 1f;

        protected VehicleMovement movement;

        public IPathFollower Follower => movement;


        public VehicleMovement VehicleMovement => movement;
        public virtual Vector2 Position => transform.position;
        public virtual Vector2 ForwardDirection => transform.right;
        /// <summary>
        /// Half a local unit along the transform's x axis, scaled and rotated with the object.
        /// </summary>
        public virtual Vector2 FrontPosition => transform.TransformPoint(0.5f, 0, 0);
        public virtual bool IsMoving => movement.IsMoving;
        public SpawnType Spawning => SpawnType.Runtime;
        public virtual float MaxSpeed => movement.MaxSpeed;
        public virtual float MaxAcceralation => movement.Acceleration;


        public virtual Path CurrentPath
        {
            get => movement.CurrentPath;

            set => movement.CurrentPath = value;
        }


        public virtual Direction MovementDirection
        {
            get => movement.CurrentDirection;
            set => movement.CurrentDirection = value;
        }


        public virtual Action OnToggleMovement
        {
            get => movement.OnSpeedChange;
            set => movement.OnSpeedChange = value;
        }


        public virtual Action OnLoopCompleted
        {
            get => movement.OnNormalPathCompleted;
            set => movement.OnNormalPathCompleted = value;
        }

        public virtual Action OnVehicleDead { get; set; }


        protected virtual void Awake()
        {
            // The VehicleMovement must be on this same object; otherwise the next line throws.
            movement = GetComponent<VehicleMovement>();

            movement.MaxSpeed = Speed;
            movement.Acceleration = Acceleration;
        }


        public virtual void UpdateSpeed(float speed)
        {
            // The value is stored even when movement is not yet fetched, so Awake still copies it
            // later.
            Speed = speed;
            if (movement)
                movement.MaxSpeed = Speed;
        }


        public virtual void UpdateAcceleration(float acceleration)
        {
            Acceleration = acceleration;
            if (movement)
                movement.Acceleration = acceleration;
        }


        protected virtual void Start()
        {
            StartMoving();
        }


        public virtual void ToggleMovement()
        {
            movement.ToggleMovement();
        }


        public virtual void StartMoving()
        {
            movement.StartMoving();
        }


        public virtual void StopMoving()
        {
            movement.StopMoving();
        }


        public void VehicleDead()
        {
            OnVehicleDead?.Invoke();
            // Clearing the listeners makes any later call invoke nothing, so subscribers hear
            // about a death only once.
            OnVehicleDead = null;

            enabled = false;
        }
    }
}
