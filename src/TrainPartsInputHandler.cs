/*
 * Lets a tappable child part of a train forward taps to the VehicleInputHandler on its direct
 * parent, caching that handler on the first tap.
 */
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways
{
    namespace VehicleClasses
    {
        namespace TrainSystem
        {
            public class TrainPartsInputHandler : MonoBehaviour, InputManager.ITapable
            {
                VehicleInputHandler trainInputHandler;
                public void OnTapDown()
                {
                    if (trainInputHandler == null)
                        trainInputHandler = transform.parent.GetComponent<VehicleInputHandler>();
                    trainInputHandler.OnTapDown();
                }
            }
        }
    }
}
