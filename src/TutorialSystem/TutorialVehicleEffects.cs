/*
 * Spawns tutorial hint animations as children and points them at a vehicle. There is one tap hint
 * plus separate drag-up and drag-down hints, each kept in its own field. Stopping a hint fades it
 * over FadeOut seconds and despawns it after DestroyDelay, so the one-second delay outlasts the
 * half-second fade.
 */
using UnityEngine;
using Railways.TutorialSystem.Animations;
using Railways.VehicleClasses;

namespace Railways.TutorialSystem
{
    public class TutorialVehicleEffects : MonoBehaviour
    {
        private const float DestroyDelay = 1f;
        private const float FadeOut = 0.5f;

        [SerializeField]
        private TapOnVehicle TapAnimationPrefab;
        [SerializeField]
        private DragOnVehicle DragUpAnimationPrefab;
        [SerializeField]
        private DragOnVehicle DragDownAnimationPrefab;

        private TapOnVehicle tap_Instance;
        private DragOnVehicle drag_up_Instance;
        private DragOnVehicle drag_down_Instance;

        public void PlayTapAnimation(Vehicle target)
        {
            if (TapAnimationPrefab)
            {
                // A second Play call overwrites this reference, so only the newest tap instance
                // can be stopped.
                tap_Instance = SpawnManager.Spawn(TapAnimationPrefab, transform);
                tap_Instance.Target = target;
            }
        }

        public void StopTapAnimation()
        {
            if (tap_Instance)
            {
                tap_Instance.FadeOut(FadeOut);
                SpawnManager.Despawn(tap_Instance, DestroyDelay);
            }
        }

        public void PlayDragUpAnimation(Vehicle vehicle)
        {
            // The returned instance, or null when the prefab is missing, overwrites the stored
            // drag-up instance.
            drag_up_Instance = SpawnDragAnimation(vehicle, DragUpAnimationPrefab);
        }

        public void PlayDragDownAnimation(Vehicle vehicle)
        {
            drag_down_Instance = SpawnDragAnimation(vehicle, DragDownAnimationPrefab);
        }

        private DragOnVehicle SpawnDragAnimation(Vehicle vehicle, DragOnVehicle dragPrefab)
        {
            // Stays null when the prefab is missing. StopDragAnimation ignores a null instance.
            DragOnVehicle dragInstance = null;
            if (dragPrefab)
            {
                dragInstance = SpawnManager.Spawn(dragPrefab, transform);
                dragInstance.Target = vehicle;
            }
            return dragInstance;
        }

        public void StopDragUpAnimation()
        {
            StopDragAnimation(drag_up_Instance);
        }

        public void StopDragDownAnimation()
        {
            StopDragAnimation(drag_down_Instance);
        }

        private void StopDragAnimation(DragOnVehicle localInstance)
        {
            if (localInstance)
            {
                // The fade is started before despawning so the despawn delay can cover it.
                localInstance.FadeOut(FadeOut);
                SpawnManager.Despawn(localInstance, DestroyDelay);
            }
        }
    }
}
