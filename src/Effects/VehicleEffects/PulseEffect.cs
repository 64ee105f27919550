/*
 * Moves a pulse along a copied list of points and draws the stretch it has covered with the
 * object's LineRenderer. DrawFadingLine restarts the pulse at the first point, while FollowPath
 * swaps in a new route and keeps the pulse near where it was. Update advances the fractional index
 * head, and Draw shows points 0 through floor(head) and puts the transform on the last of them.
 * Awake fetches the line, so it must run before any of these calls.
 */
using System;
using Railways.PathClasses;
using UnityEngine;

namespace Railways.Effects.VehicleEffects
{
    // A pulse running along a route; the line drawn behind it fades out towards the route's start.
    public class PulseEffect : MonoBehaviour
    {
        [SerializeField] private float speed = 10f;

        private readonly PerformantList<Vector3> route = new PerformantList<Vector3>(2000);
        private LineRenderer line;
        private float speedMultiplier = 1;
        private float head;
        private bool finished = true;

        public Action OnPulseFinished { get; set; }
        public Action OnPulseDelete { get; set; }

        private void Awake()
        {
            line = GetComponent<LineRenderer>();
        }

        public void SetColor(Color color)
        {
            // The line begins at route[0], so a transparent start colour and an opaque end colour
            // leave the line solid only at the pulse.
            line.endColor = color;
            color.a = 0;
            line.startColor = color;
        }

        public void SetSpeed(float multiplier)
        {
            speedMultiplier = multiplier;
        }

        public void DrawFadingLine(PerformantList<Vector3> points)
        {
            CopyRoute(points);
            head = 0;
            finished = false;
            Draw();
        }

        // Keeps the pulse where it is on the new route (or at its end once finished).
        public void FollowPath(PerformantList<Vector3> points)
        {
            Vector3 headPosition = route.Count > 0 ? route[Mathf.FloorToInt(head)] : transform.position;
            CopyRoute(points);
            // If the new route is empty and the pulse has finished, head becomes -1, and Draw then
            // shows no points.
            head = finished ? route.Count - 1 : ClosestIndex(headPosition);
            Draw();
        }

        private void Update()
        {
            if (finished)
            {
                return;
            }

            // This uses scaled time, so a time scale of 0 halts the pulse. OnPulseFinished fires
            // once per run, because finished then stops Update until DrawFadingLine starts a new
            // run.
            head += speed * speedMultiplier * Time.deltaTime / PathPoints.Default_Division_Size;
            if (head >= route.Count - 1)
            {
                head = Mathf.Max(route.Count - 1, 0);
                finished = true;
                OnPulseFinished?.Invoke();
            }
            Draw();
        }

        private void CopyRoute(PerformantList<Vector3> points)
        {
            route.Clear();
            for (int i = 0; i < points.Count; i++)
            {
                route.Add(points[i]);
            }
        }

        private int ClosestIndex(Vector3 position)
        {
            int best = 0;
            for (int i = 1; i < route.Count; i++)
            {
                if ((route[i] - position).sqrMagnitude < (route[best] - position).sqrMagnitude)
                {
                    best = i;
                }
            }
            return best;
        }

        private void Draw()
        {
            // For example, head 3.7 draws four points, 0 to 3, and places the transform on
            // route[3].
            int count = route.Count > 0 ? Mathf.FloorToInt(head) + 1 : 0;
            line.positionCount = count;
            for (int i = 0; i < count; i++)
            {
                line.SetPosition(i, route[i]);
            }
            if (count > 0)
            {
                transform.position = route[count - 1];
            }
        }

        private void OnDisable()
        {
            OnPulseDelete?.Invoke();
        }
    }
}
