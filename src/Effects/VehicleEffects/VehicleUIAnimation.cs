/*
 * Holds the UI spawn point and the animator prefabs that its three helpers read. Start builds the
 * tap, drag and caution helpers, and each one spawns its animator and subscribes to sibling
 * components. Update forwards each frame to the drag helper.
 */
using DG.DeInspektor.Attributes;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    public class VehicleUIAnimation : MonoBehaviour
    {
        [SerializeField] public Transform UISpawnPosition;

        [SerializeField] public Animator DragAnimatorPrefab;
        [SerializeField] public Animator TapAnimatorPrefab;
        [SerializeField] public Animator CautionAnimatorPrefab;

        StartStopAnimation tap;
        DragAnimation drag;
        CautionEffect caution;

        private void Start()
        {
            tap = new StartStopAnimation(this);
            drag = new DragAnimation(this);
            caution = new CautionEffect(this);
        }

        private void Update()
        {
            // drag is created in Start, which runs before the first Update.
            drag.Update();
        }
    }
}
