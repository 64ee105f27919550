/*
 * Applies a sorting layer and order to a vehicle's listed renderers, particle renderers and
 * shadow, and sets its collision layer.
 */
using Railways.Effects;
using UnityEngine;

namespace Railways.Extra
{
    public class VehicleLayerChanger : MonoBehaviour
    {
        [SerializeField] protected Renderer[] renderers;
        [SerializeField] protected ParticleSystemRenderer[] particles;
        [SerializeField] protected Shadow shadow;

        public virtual void SetRendingProperties(int sortingID,int sortingOrder, bool activeShadow)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingLayerID = sortingID;
                renderers[i].sortingOrder = sortingOrder;
            }

            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].sortingLayerID = sortingID;
                // Particles draw one order above the renderers and the shadow one below: order 5
                // gives particles 6 and shadow 4.
                particles[i].sortingOrder = sortingOrder + 1;
            }


            if (shadow)
            {
                shadow.ChangeSorting(sortingID, sortingOrder - 1);
                shadow.gameObject.SetActive(activeShadow);
            }
        }

        public virtual void SetCollisionProperties(int collisionLayer)
        {
            // Only this object's layer changes, and child objects keep theirs.
            gameObject.layer = collisionLayer;
        }
    }
}
