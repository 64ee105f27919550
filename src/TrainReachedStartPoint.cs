/*
 * Points the base start-point check at the train's own VehicleMovement and feeds it every path
 * change.
 */
using UnityEngine;
using Railways.PathClasses;

namespace Railways
{
    namespace VehicleClasses
    {
        namespace TrainSystem
        {
            public class TrainReachedStartPoint : VehicleReachedStartPoint
            {
                private void Start()
                {
                    movement = GetComponent<Train>().VehicleMovement;
                    if (movement)
                    {
                        movement.OnCurrentPathChange += PathChanged;
                        // Calling PathChanged once now also handles the path that was already set
                        // before the subscription.
                        PathChanged(movement.CurrentPath);
                    }
                }
            }
        }
    }
}
