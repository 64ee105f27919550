/*
 * Tutorial tap hint that follows its target vehicle's position on each physics step without
 * rotating. It can fade its SpriteRenderer to zero alpha, when one is present.
 */
using UnityEngine;
using DG.Tweening;
using Railways.VehicleClasses;

namespace Railways.TutorialSystem.Animations
{
    internal class TapOnVehicle : MonoBehaviour
    {
        public Vehicle Target { get; set; }

        private void FixedUpdate()
        {
            if (Target)
            {
                transform.position = Target.Position;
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
