/*
 * For each end and each effect the handler keeps the set of vehicles asking for it. Every Play or
 * Stop call updates the sets and then recomputes both animators, so one end's state can change
 * through a call made for the other end.
 */
using System.Collections.Generic;
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways.Effects
{
    // Animations at a path's entry points, per vehicle: Forward vehicles enter at the left end point, Backward at the right.
    // Each animator shows the strongest effect any vehicle still asks for: Correct > Hover > IncomingArrow > Idle.
    public class EndPointAnimatorHandler : MonoBehaviour
    {
        /// <summary>
        /// The indices are in priority order: Refresh keeps the last non-empty index, so a higher
        /// value wins, and States must list the names in the same order.
        /// </summary>
        private const int IncomingArrow = 0, Hover = 1, Correct = 2;
        private static readonly string[] States = { "IncomingArrow", "Hover", "Correct" };

        [SerializeField] private Animator leftAnimator;
        [SerializeField] private Animator rightAnimator;

        /// <summary>
        /// HashSets make repeated Play calls for the same vehicle count once, and a single Stop
        /// clears it.
        /// </summary>
        private readonly HashSet<Vehicle>[] left = { new HashSet<Vehicle>(), new HashSet<Vehicle>(), new HashSet<Vehicle>() };
        private readonly HashSet<Vehicle>[] right = { new HashSet<Vehicle>(), new HashSet<Vehicle>(), new HashSet<Vehicle>() };
        private string leftState, rightState;

        public void PlayIncomingArrow(Vehicle vehicle) => Set(vehicle, IncomingArrow, true);
        public void StopIncomingArrow(Vehicle vehicle) => Set(vehicle, IncomingArrow, false);
        public void PlayHover(Vehicle vehicle) => Set(vehicle, Hover, true);
        public void StopHover(Vehicle vehicle) => Set(vehicle, Hover, false);
        public void PlayCorrect(Vehicle vehicle) => Set(vehicle, Correct, true);
        public void StopCorrect(Vehicle vehicle) => Set(vehicle, Correct, false);

        private void Set(Vehicle vehicle, int effect, bool on)
        {
            // The vehicle is removed from both ends first, so a vehicle whose direction changed
            // since its Play does not linger on the old end; a Stop only removes.
            left[effect].Remove(vehicle);
            right[effect].Remove(vehicle);
            if (on)
            {
                (vehicle.MovementDirection == Direction.Forward ? left : right)[effect].Add(vehicle);
            }
            leftState = Refresh(leftAnimator, left, leftState);
            rightState = Refresh(rightAnimator, right, rightState);
        }

        private static string Refresh(Animator animator, HashSet<Vehicle>[] effects, string current)
        {
            string state = "Idle";
            for (int i = 0; i < effects.Length; i++)
            {
                // Destroyed vehicles compare false in Unity, so they are dropped here and one
                // destroyed without a Stop no longer holds an effect on.
                effects[i].RemoveWhere(v => !v);
                if (effects[i].Count > 0)
                {
                    // For example, with one vehicle hovering and another correct, the loop ends on
                    // "Correct"; with every set empty the state stays "Idle".
                    state = States[i];
                }
            }
            // Playing only on a change avoids restarting the clip on every call; current starts as
            // null, so the first call always plays, even "Idle".
            if (state != current)
            {
                animator.Play(state);
            }
            return state;
        }
    }
}
