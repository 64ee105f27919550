/*
 * Checks the path connector every physics step and vibrates once each time it snaps to a path
 * other than the last one it snapped to. Letting go and snapping back to that same path does not
 * vibrate again.
 */
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using UnityEngine;

namespace Railways.Sound
{
    public class PathConnectorSnapVibration : MonoBehaviour
    {
        [SerializeField] private PathConnector pathConnector;
        [SerializeField] VibrationManager.VibrationType type;
        private Path lastSnapedPath;

        private void Start()
        {
            ShowError.ShowComponentNotFoundError<PathConnector, PathConnectorSnapVibration>(pathConnector, this);
            if (pathConnector == null)
            {
                // Disabling the component stops FixedUpdate, which would otherwise read from the
                // missing connector.
                enabled = false;
            }
        }

        private void FixedUpdate()
        {
            if (pathConnector.SnapedPath != null)
            {
                if (pathConnector.SnapedPath != lastSnapedPath)
                {
                    lastSnapedPath = pathConnector.SnapedPath;
                    OnPathSnaped();
                }
            }

        }

        private void OnPathSnaped()
        {
            VibrationManager.Vibrate(type);
        }
    }
}
