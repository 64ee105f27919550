/*
 * Swaps this object's sprite to damagedSprite when the nearest parent Vehicle raises
 * OnVehicleDead. With no Vehicle there is no subscription; with no renderer the swap does nothing.
 */
using Railways.VehicleClasses;
using DG.DeInspektor.Attributes;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    public class CrashSpriteChanger : MonoBehaviour
    {
        [SerializeField, DeImagePreview] Sprite damagedSprite;

        SpriteRenderer renderer;
        Vehicle vehicle;

        void Start()
        {
            renderer = GetComponent<SpriteRenderer>();
            vehicle = transform.GetComponentInParent<Vehicle>();

            if (vehicle) vehicle.OnVehicleDead += ChangeToCrashSprite;
        }

        private void ChangeToCrashSprite()
        {
            if (renderer) renderer.sprite = damagedSprite;
        }
    }
}
