/*
 * Applies a sorting layer and order to the shadow's SpriteRenderer, taking the one on the same
 * object when the field is unset.
 */
using UnityEngine;

namespace Railways.Effects
{
    // A vehicle's drop shadow, drawn just below the vehicle's sprites.
    public class Shadow : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer shadowRenderer;

        public void ChangeSorting(int sortingLayerID, int sortingOrder)
        {
            if (shadowRenderer == null)
            {
                shadowRenderer = GetComponent<SpriteRenderer>();
            }
            shadowRenderer.sortingLayerID = sortingLayerID;
            shadowRenderer.sortingOrder = sortingOrder;
        }
    }
}
