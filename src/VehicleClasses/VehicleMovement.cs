/*
 * Drives a Rigidbody2D along a Path each physics step. The speed eases toward a target of either
 * zero or MaxSpeed, and the velocity and rotation follow the path navigation's direction. Setting
 * the path builds fresh navigation and wires its end events to completion callbacks based on path
 * type and direction. Start, stop and toggle only change the target speed and raise OnSpeedChange.
 */
using System;
using Railways.PathClasses;
using UnityEngine;

namespace Railways.VehicleClasses
{
    public class VehicleMovement : MonoBehaviour, IPathFollower
    {
        public float Acceleration { get; set; } = 1f;

        private const float RotationDamp = 15f;

        Direction currentDirection;
        Path currentPath;
        PathNavigation navigation;


        Rigidbody2D body;

        public Direction CurrentDirection
        {
            get { return currentDirection; }
            set
            {
                currentDirection = value;

                // Reassigning the path rebuilds navigation, so the end events are re-wired for the
                // new direction.
                if (CurrentPath)
                    CurrentPath = CurrentPath;
            }
        }


        public Path CurrentPath
        {
            get { return currentPath; }
            set
            {
                currentPath = value;
                // Each assignment creates new navigation, so handlers attached to the previous one
                // no longer fire.
                navigation = new PathNavigation(currentPath, transform);
                // The navigation's minimum distance uses MaxSpeed at this moment only, and a later
                // MaxSpeed change does not update it.
                navigation.UpdateMinDistance(MaxSpeed);

                AddToNavigationEvent();

                OnCurrentPathChange?.Invoke(currentPath);
            }
        }


        public Action<Path> OnCurrentPathChange { get; set; }


        public Action OnPathCompleted { get; set; }
        void InvokePathCompleted()
        {
            OnPathCompleted?.Invoke();
        }


        void AddToNavigationEvent()
        {
            // Connectors complete at their end in every case. Normal paths complete at their end
            // or start depending on direction, and they also raise OnNormalPathCompleted.
            if (CurrentPath.PathType == Path.Type.Connector)
            {
                navigation.OnReachedEnd += InvokePathCompleted;
            }
            else
            {
                if (CurrentDirection == Direction.Forward)
                {
                    navigation.OnReachedEnd += InvokePathCompleted;
                    navigation.OnReachedEnd += InvokeNormalPathCompleted;
                }
                else
                {
                    navigation.OnReachedStart += InvokePathCompleted;
                    navigation.OnReachedStart += InvokeNormalPathCompleted;
                }
            }
        }


        public Action OnNormalPathCompleted { get; set; }
        void InvokeNormalPathCompleted()
        {
            OnNormalPathCompleted?.Invoke();
        }


        public Action OnSpeedChange { get; set; }


        float _maxSpeed = 2f;
        public float MaxSpeed
        {
            get => _maxSpeed;
            set
            {
                _maxSpeed = value;
                // A stopped vehicle stays stopped. A moving vehicle takes the new maximum at once
                // as its target.
                NeededSpeed = NeededSpeed == 0f ? 0f : _maxSpeed;
            }
        }

        private float NeededSpeed { get; set; }
        private float CurrentSpeed { get; set; }


        public int CurrentPathPointIndex => navigation.CurrentIndex;

        /// <summary>
        /// This reports the target speed, so it turns false as soon as a stop is requested, while
        /// the body is still slowing down.
        /// </summary>
        public bool IsMoving => NeededSpeed != 0;


        void Awake()
        {
            body = GetComponent<Rigidbody2D>();
        }


        public void StartMoving()
        {
            NeededSpeed = MaxSpeed;
            InvokeOnSpeedChange();
        }


        public void StopMoving()
        {
            NeededSpeed = 0;
            InvokeOnSpeedChange();
        }


        public void ToggleMovement()
        {
            if (NeededSpeed == 0)
            {
                StartMoving();
            }
            else
            {
                StopMoving();
            }
        }

        void InvokeOnSpeedChange()
        {
            OnSpeedChange?.Invoke();
        }


        void FixedUpdate()
        {
            TravelAlongPath();
        }


        void TravelAlongPath()
        {
            if (CurrentPath == null)
                return;

            UpdateSpeed();
            UpdateTransform();
        }


        void UpdateSpeed()
        {
            // Example: Acceleration 1, fixedDeltaTime 0.02, current 0 and needed 2 give 0.04 after
            // the first step. Each step closes 2% of the remaining gap.
            CurrentSpeed = Mathf.Lerp(CurrentSpeed, NeededSpeed, Acceleration * Time.fixedDeltaTime);
        }


        void UpdateTransform()
        {
            // The velocity is set directly each step, so the body goes exactly along the path
            // direction at the current speed.
            body.velocity = GetDirectionFromPath();
            body.SetRotation(GetRotationFromPath());
        }


        Vector2 GetDirectionFromPath()
        {
            return GetDirection() * CurrentSpeed;
        }


        Quaternion GetRotationFromPath()
        {
            // Inside FixedUpdate, Time.deltaTime equals fixedDeltaTime. Example: 15 × 0.02 moves
            // the rotation 30% of the way to the target each step.
            return Quaternion.Lerp( transform.rotation, Helper.RotationHelper.LookTowards2D(-GetDirection()), RotationDamp * Time.deltaTime);
        }

        private Quaternion GetRotationFromPathNonLerped()
        {
            return Helper.RotationHelper.LookTowards2D(-GetDirection());
        }


        Vector3 GetDirection()
        {
            // Connectors always follow the navigation forward, whatever CurrentDirection is.
            return CurrentPath.PathType == Path.Type.Normal ? GetNormalPathDirection() : navigation.Forward();
        }


        Vector3 GetNormalPathDirection()
        {
            return CurrentDirection == Direction.Forward ? navigation.Forward() : navigation.Backward();
        }
    }
}
