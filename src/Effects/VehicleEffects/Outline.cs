/*
 * Shows this sprite as an outline for 0.25 s after the parent vehicle is tapped, and while a path
 * connector it spawned still exists. Start disables the component if the input handler, connector
 * handler or renderer is missing. Otherwise it hides the outline and subscribes to both events.
 */
using Helper;
using Railways.VehicleClasses;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    public class Outline : MonoBehaviour
    {
        VehicleInputHandler input;
        VehiclePathConnectorHandler dragHandler;

        SpriteRenderer outline;

        // Start is called before the first frame update
        void Start()
        {
            input = transform.GetComponentInParent<VehicleInputHandler>();
            dragHandler = transform.GetComponentInParent<VehiclePathConnectorHandler>();
            outline = GetComponent<SpriteRenderer>();

            if (!input || !dragHandler || !outline)
            {
                enabled = false;
                return;
            }

            outline.enabled = false;
            AddEvent();
        }

        private void AddEvent()
        {
            input.OnTap += OnTap;
            dragHandler.OnPathConnectorSpawn += OnDragStart;
        }

        private void OnTap()
        {
            Show();
            // The hide is scheduled through CoroutinedFunctions and runs 0.25 s later whatever
            // else has happened.
            CoroutinedFunctions.WaitFor(0.25f, Hide);
        }

        private void OnDragStart(Railways.PathConnectorClasses.PathConnector connector)
        {
            // Each new connector gets its own handler, so the outline hides when that connector is
            // deleted.
            connector.OnDelete += OnDragEnd;
            Show();
        }
        private void OnDragEnd()
        {
            Hide();
        }
        
        void Show() => outline.enabled = true;

        void Hide() => outline.enabled = false;
    }
}
