/*
 * Shows the marker only while the connector has a snapped path, placing it on the connector path's
 * last point and turning it toward the second-to-last; the sprite is found lazily, so Hide works
 * even before the first show.
 */
using Helper;
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using UnityEngine;

namespace Railways.Effects
{
    // Marker at the far end of the connector path, pointing the way the vehicle will arrive.
    public class DragMarker : MonoBehaviour
    {
        private SpriteRenderer sprite;

        public void Hide()
        {
            SetVisible(false);
        }

        public void FollowConnector(PathConnector connector, ConnectorPath connectorPath)
        {
            if (!connector.SnapedPath)
            {
                Hide();
                return;
            }

            PerformantList<Vector3> points = connectorPath.Path.GetPathPoints().ToList();
            Vector3 end = points[points.Count - 1];
            transform.position = end;
            // A single point gives no direction, so the rotation is left unchanged.
            if (points.Count > 1)
            {
                transform.rotation = RotationHelper.LookTowards2D(points[points.Count - 2] - end);
            }
            SetVisible(true);
        }

        private void SetVisible(bool visible)
        {
            if (sprite == null)
            {
                // Passing true also finds a SpriteRenderer on an inactive child.
                sprite = GetComponentInChildren<SpriteRenderer>(true);
            }
            if (sprite)
            {
                sprite.enabled = visible;
            }
        }
    }
}
