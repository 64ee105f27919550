/*
 * Turns pointer input on a vehicle into tap or drag events. After OnTapDown, Update watches the
 * pointer each frame until it moves far enough to count as a drag, the button is released, or a
 * quarter second passes. The state then resets for the next press. Input stops once the level
 * ends.
 */
using System;
using UnityEngine;
using Railways.PathClasses;

namespace Railways.VehicleClasses
{
    public class VehicleInputHandler : MonoBehaviour, InputManager.ITapable
    {
        /// <summary>
        /// Measured in screen pixels, because it is compared against Input.mousePosition.
        /// </summary>
        private const float Min_Distance_For_Drag = 35f;


        public bool Active { get; set; } = true;

        public Action OnTap { get; set; }
        public Action OnDrag { get; set; }


        bool tapedOnVehicle;
        float tapedDuration;
        Vector2 tapInitialPosition;

        public void TurnInactive()
        {
            Active = false;
        }

        void Start()
        {
            if (LevelManager.Instance)
            {
                LevelManager.Instance.OnLevelOver += (LevelResult r) => TurnInactive();
            }
        }

        public void OnTapDown()
        {
            // A second press during a running gesture is ignored until the gesture resets.
            if (tapedOnVehicle || !Active)
                return;

            tapedOnVehicle = true;
            tapInitialPosition = Input.mousePosition;
        }

        void OnTapUp()
        {
            tapedOnVehicle = false;
            tapedDuration = 0;
        }


        void Update()
        {
            if (tapedOnVehicle)
            {
                tapedDuration += Time.deltaTime;
                HandleInput();
                HandleReset();
            }
        }

        void HandleInput()
        {
            // A drag takes priority over a tap. Example: a press that moves 40 pixels before
            // release fires only OnDrag.
            bool tapUp = CheckIfTapUp();
            if (CheckIfDrag())
            {
                WasDrag();
            }
            else if (tapUp)
            {
                WasTap();
            }
        }

        void HandleReset()
        {
            // HandleInput has already fired its event, so the same conditions end the gesture
            // here.
            if (CheckIfDrag() || CheckIfTapUp())
                OnTapUp();
        }

        bool CheckIfTapUp()
        {
            // Holding for 0.25 seconds counts like a release, so a long still press ends as a tap.
            return Input.GetMouseButtonUp(0) || tapedDuration >= 0.25f;
        }

        bool CheckIfDrag()
        {
            return GetDistanceFromInitialPosition() >= Min_Distance_For_Drag;
        }

        float GetDistanceFromInitialPosition()
        {
            return (Input.mousePosition - (Vector3)tapInitialPosition).magnitude;
        }

        void WasTap()
        {
            OnTap?.Invoke();
        }

        void WasDrag()
        {
            OnDrag?.Invoke();
        }
    }
}
