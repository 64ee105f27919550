/*
 * Records sorting and collision overrides for a train and passes them on to the
 * VehicleLayerChangers of its parts. Rendering overrides are pushed at once to every part found
 * among the children. Parts that start later pull both kinds of override through
 * CopyPropertiesChild.
 */
using Railways.Effects;
using UnityEngine;

namespace Railways.Extra.LayerChanger
{
    public class TrainLayerChanger : VehicleLayerChanger
    {
        private bool OverrideRendering { get; set; }

        private int sortingID;
        private int sortingOrder;
        private bool activeShadow;


        private bool OverrideCollision { get; set; }
        private int collisionLayer;

        public override void SetRendingProperties(int sortingID, int sortingOrder, bool activeShadow)
        {
            OverrideRendering = true;
            this.sortingID = sortingID;
            this.sortingOrder = sortingOrder;
            this.activeShadow = activeShadow;
            UpdateRendingPropertiesForAllChildren();
        }

        private void UpdateRendingPropertiesForAllChildren()
        {
            VehicleLayerChanger[] children = GetComponentsInChildren<VehicleLayerChanger>();
            for (int i = 0; i < children.Length; i++)
            {
                // GetComponentsInChildren also returns this component, and passing it to
                // CopyPropertiesChild would call this override on itself again and again.
                if (children[i] != this)
                {
                    CopyPropertiesChild(children[i]);
                }
            }
        }

        public override void SetCollisionProperties(int collisionLayer)
        {
            // The collision layer is set on the train's own object and stored for parts. Parts
            // that have already started do not get it from this call.
            base.SetCollisionProperties(collisionLayer);
            this.collisionLayer = collisionLayer;
            OverrideCollision = true;
        }

        public void CopyPropertiesChild(VehicleLayerChanger child)
        {
            if (OverrideRendering)
            {
                child.SetRendingProperties(sortingID, sortingOrder, activeShadow);
            }

            if (OverrideCollision)
            {
                child.SetCollisionProperties(collisionLayer);
            }
        }
    }
}
