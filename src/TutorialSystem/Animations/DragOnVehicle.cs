/*
 * Tutorial hint sprite that moves to its target vehicle's position on every physics step while a
 * target is set, with a fixed Z rotation of Angle degrees. It can fade its sprite to zero alpha
 * over a given time.
 */
using UnityEngine;
using DG.Tweening;
using Railways.VehicleClasses;

namespace Railways.TutorialSystem.Animations
{
    internal class DragOnVehicle : MonoBehaviour
    {
        public Vehicle Target { get; set; }

        [SerializeField]
        private float Angle = 45;

        private void FixedUpdate()
        {
            if (Target)
            {
                transform.position = Target.Position;
                transform.rotation = Quaternion.Euler(0, 0, Angle);
            }
        }

        public void FadeOut(float time)
        {
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            if (renderer)
            {
                renderer.DOFade(0, time);
            }
        }
    }
}
