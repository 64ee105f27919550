/*
 * When the vehicle's passenger carrier reports that it is full, asks the station spawner to stop
 * spawning stations of the colour found on this object or a parent.
 */
using Railways.PassengerSystem;
using UnityEngine;

namespace Railways.VehicleClasses
{
    public class VehicleStationSpawnStopper : MonoBehaviour
    {
        protected VehiclePassengerCarrier carrier;
        protected GameColorType colorType;


        protected virtual void Awake() 
        {
            carrier = GetComponent<VehiclePassengerCarrier>();
            colorType = GetComponentInParent<GameColorType>();

            AddEvent();
        }

        protected void AddEvent() 
        {
            if (carrier) 
            {
                carrier.OnCarrierFull += BlockStationSpawn;
            }
        }


        protected void BlockStationSpawn() 
        {
            // Nothing is blocked when no spawner instance exists in the scene.
            if (StationSpawner.Instance) 
            {
                StationSpawner.Instance.BlockStationSpawn(colorType);
            }
        }
    }
}
