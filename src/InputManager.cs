/*
 * Scene-wide tap handling: on each frame where the left mouse button goes down outside a pause,
 * every collider on tapMask within tapRadius of the pointer has its ITapable told.
 */
using Helper;
using UnityEngine;

namespace Railways
{
    public class InputManager : Singleton<InputManager>
    {
        public interface ITapable
        {
            void OnTapDown();
        }

        [SerializeField] float tapRadius = 0.1f;
        /// <summary>
        /// ~0 sets every bit, so all layers can be tapped by default.
        /// </summary>
        [SerializeField] LayerMask tapMask = ~0;

        public Vector3 PointerWorldPosition
        {
            get
            {
                Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // z is cleared so the point lies on the 2D play plane whatever the camera's depth.
                position.z = 0;
                return position;
            }
        }

        void Update()
        {
            if (!Input.GetMouseButtonDown(0) || GamePauseManager.GamePaused)
                return;

            foreach (Collider2D hit in Physics2D.OverlapCircleAll(PointerWorldPosition, tapRadius, tapMask))
            {
                // Only the first ITapable component on each hit object is called.
                ITapable tapable = hit.GetComponent<ITapable>();
                if (tapable != null)
                    tapable.OnTapDown();
            }
        }
    }
}
