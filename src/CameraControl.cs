/*
 * Moves the object each frame to follow Target with z held at -10, either snapping to the target
 * with optional per-axis clamping or easing toward it when smoothFollow is set. The X and Y limits
 * apply only on the snapping path. In the editor it draws red gizmo lines around the area the
 * camera can reveal at those limits, which needs a Camera on the same object for its aspect and
 * orthographic size.
 */
using UnityEngine;

namespace Railways
{
    public class CameraControl : MonoBehaviour
    {
        public Transform Target;

        public bool smoothFollow;

        /// <summary>
        /// Scales the lerp factor in SmoothFollow; at 60 fps the default 10 covers about a sixth of
        /// the remaining distance each frame.
        /// </summary>
        [SerializeField]
        float FollowDamp = 10;

        [System.Serializable] struct Range
        {
            public float Minimum;
            public float Maximum;
        }
        [Header("ViewPoint Range")]
        [SerializeField]
        bool UseXLimit;
        [SerializeField]
        bool UseYLimit;
        [SerializeField]
        Range XRange;
        [SerializeField]
        Range YRange;

        void Update()
        {
            if (Target == null) return;

            if (!smoothFollow)
            {
                var position = Target.position;
                position.z = -10;

                if (UseXLimit)
                {
                    position.x = Mathf.Clamp(position.x, XRange.Minimum, XRange.Maximum);
                }

                if (UseYLimit)
                {
                    position.y = Mathf.Clamp(position.y, YRange.Minimum, YRange.Maximum);
                }
                transform.position = position;
                return;
            }

            SmoothFollow();
        }

        void SmoothFollow()
        {
            // Vector3.Lerp clamps its factor to 1, so a long frame lands on the target rather than
            // overshooting; z is reset afterwards because the lerp also pulls it toward the
            // target's z.
            transform.position = Vector3.Lerp(transform.position, Target.position, Time.deltaTime * FollowDamp);
            transform.position = new Vector3(transform.position.x, transform.position.y, -10);
        }

        void OnDrawGizmos()
        {
            var aspect = GetComponent<Camera>().aspect;
            var size = GetComponent<Camera>().orthographicSize;

            Gizmos.color = Color.red;
            var topLeft = CreateVector(XRange.Minimum, YRange.Maximum, -aspect, size);
            var topRight = CreateVector(XRange.Maximum, YRange.Maximum, aspect, size);

            var bottomLeft = CreateVector(XRange.Minimum, YRange.Minimum, -aspect, -size);
            var bottomRight = CreateVector(XRange.Maximum, YRange.Minimum, aspect, -size);

            // Horizontal Lines
            if (UseYLimit)
            {
                Gizmos.DrawLine(topLeft, topRight);
                Gizmos.DrawLine(bottomLeft, bottomRight);
            }

            // Vertical Lines
            if (UseXLimit)
            {
                Gizmos.DrawLine(topLeft, bottomLeft);
                Gizmos.DrawLine(topRight, bottomRight);
            }
        }

        /// <summary>
        /// Pushes a range corner out by half the view: aspect times size horizontally and size
        /// vertically, with the signs passed in by the caller. For XRange.Minimum 0, aspect 1.5 and
        /// size 5, the left edge lands at -7.5.
        /// </summary>
        Vector3 CreateVector(float x, float y, float aspect, float size)
        {
            return new Vector3(x + aspect * size, y + size);
        }

    }
}
