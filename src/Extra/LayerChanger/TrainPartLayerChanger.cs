/*
 * On Start, a train part copies any sorting or collision overrides already stored by the nearest
 * TrainLayerChanger above it.
 */
using UnityEngine;

namespace Railways.Extra.LayerChanger
{
    public class TrainPartLayerChanger : VehicleLayerChanger
    {
        private void Start()
        {
            TrainLayerChanger changer = GetComponentInParent<TrainLayerChanger>();
            if (changer)
            {
                changer.CopyPropertiesChild(this);
            }
        }
    }
}
