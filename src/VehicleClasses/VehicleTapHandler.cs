/*
 * Toggles the vehicle's movement on each tap. When the vehicle stays stopped for 5.65 seconds, it
 * is marked angry and started again. The stopped time resets whenever the vehicle moves. The
 * component disables itself when the level ends, which also stops the timer.
 */
using UnityEngine;
using Railways.PathClasses;

namespace Railways.VehicleClasses
{
    [RequireComponent(typeof(Vehicle))]
    public class VehicleTapHandler : MonoBehaviour 
    {
        public const float AngryThreshold = 5.65f;

        public bool IsAngry { get; private set; }

        private Vehicle vehicle;
        private float time;


        private void Awake() 
        {
            vehicle = GetComponent<Vehicle>();
            VehicleInputHandler inputHandler = GetComponent<VehicleInputHandler>();

            if (inputHandler) 
            {
                inputHandler.OnTap += OnTap;
            }

            if (LevelManager.Instance) 
            {
                LevelManager.Instance.OnLevelOver += (LevelResult r) => { enabled = false; };
            }
        }

        private void OnTap() 
        {
            vehicle.ToggleMovement();
        }

        private void Update() 
        {
            NotAngry();
        }

        private void NotAngry() 
        {
            if (vehicle.IsMoving) 
            {
                // Moving resets the timer but leaves IsAngry as it was.
                time = 0;
            }
            else 
            {
                // Example: at 60 frames per second, 5.65 seconds is about 339 stopped frames.
                time += Time.deltaTime;

                if (IsBeyoundThreshold()) 
                {
                    IsAngry = true;
                    vehicle.StartMoving();
                }
            }
        }

        private bool IsBeyoundThreshold() 
        {
            return time >= AngryThreshold;
        }
    }
}
