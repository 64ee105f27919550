/*
 * Helper advanced from its owner's FixedUpdate that tracks which path the vehicle's newest path
 * connector is snapped to. When a connector spawns, an InvokeOnChange watcher reads its SnapedPath
 * on each update. On a change, it starts the hover animation on the new path's end point and stops
 * it on the old one. Deleting the connector stops the watcher and the hover on the path it was
 * snapped to.
 */
using Helper;
using Railways.Effects;
using Railways.PathClasses;
using Railways.PathConnectorClasses;
using UnityEngine;

namespace Railways.VehicleClasses {
    class VehicleHoverEffectHandler {
        private Vehicle vehicle;
        private InvokeOnChange<Path> snapedPathChanged;

        public VehicleHoverEffectHandler (Vehicle vehicle) {
            this.vehicle = vehicle;
            var pathConnectorHandler = vehicle.GetComponent<VehiclePathConnectorHandler>();
            snapedPathChanged = new InvokeOnChange<Path>();

            if (pathConnectorHandler) {
                pathConnectorHandler.OnPathConnectorSpawn += NewPathConnectorSpawned;
            }
        }

        private void NewPathConnectorSpawned (PathConnector pathConnector) {
            if (pathConnector) {
                // Each new connector replaces the check, so only the latest connector is watched,
                // while earlier ones keep their delete handlers.
                snapedPathChanged.Check = () => {
                    // Unity's overloaded null test is also true for a destroyed connector, so the
                    // check returns null instead of reading from a destroyed object.
                    if (pathConnector != null) {
                        return pathConnector.SnapedPath;
                    }

                    return null;
                };

                snapedPathChanged.OnChange = PlayHoverEffect;
                snapedPathChanged.Start(null);

                pathConnector.OnDelete += () => { snapedPathChanged.Stop(); };
                // The watcher is stopped by the handler above, so the hover on the connector's
                // current path is stopped directly here.
                pathConnector.OnDelete += () => { StopHoverEffect(pathConnector.SnapedPath); };
            }
        }

        public void FixedUpdate () {
            snapedPathChanged.Update();
        }

        private void PlayHoverEffect (Path newPath, Path lastPath) {
            if (newPath) {
                var endPoint = newPath.GetComponent<EndPointAnimatorHandler>();
                if (endPoint) {
                    endPoint.PlayHover(vehicle);
                }
            }

            // When the connector unsnaps, newPath is null and only the previous path's hover
            // stops; when both are null nothing happens.
            if (lastPath) {
                StopHoverEffect(lastPath);
            }
        }

        private void StopHoverEffect (Path path) {
            if (path) {
                path.GetComponent<EndPointAnimatorHandler>()?.StopHover(vehicle);
            }
        }
    }
}
