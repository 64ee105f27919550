/*
 * Draws the dragged connection with two PathLineDrawer instances parented to the DragablePath. One
 * draws the list built by DragablePathUpdate, and the other draws a loop segment that ends at one
 * end point of the snapped path. Init must run first: it spawns both drawers, tints them with the
 * vehicle's color, sets their sorting order and hides them. Each DrawPath call with a snapped path
 * draws both lines and then switches their material and color between the normal and blocked
 * styles. Without a snapped path, both lines are hidden.
 */
using UnityEngine;
using Railways.PathClasses;
using Railways.Effects;

namespace Railways.PathConnectorClasses
{
    [System.Serializable]
    internal class DragablePathLineDrawer
    {
        [SerializeField]
        private PathLineDrawer PathDrawerPrefab;

        [SerializeField]
        private Material normalPath_Material;
        [SerializeField]
        private Material blockedPath_Material;

        [SerializeField]
        private int sortingOrder = 90;

        private DragablePath parent;
        private PathLineDrawer pathDrawer;
        private PathLineDrawer loopPathDrawer;
        private PathConnector connector;

        /// <summary>
        /// These flags record which style is currently applied, so materials and colors are
        /// reassigned only when the blocked state flips rather than on every call.
        /// </summary>
        private bool isUsingBlockedMat;
        private bool hasChangedColor;

        public void Init(DragablePath dragablePath, PathConnector pathConnector)
        {
            parent = dragablePath;
            connector = pathConnector;
            CreateLine();
        }

        private void CreateLine()
        {
            pathDrawer = SpawnManager.Spawn(PathDrawerPrefab, parent.transform);
            loopPathDrawer = SpawnManager.Spawn(PathDrawerPrefab, parent.transform);

            // Both lines start in the target vehicle's color. ManageLineColor restores this color
            // when a blocked snap becomes unblocked.
            pathDrawer.SetColor(connector.TargetVehicleColor.MyColor);
            loopPathDrawer.SetColor(connector.TargetVehicleColor.MyColor);

            pathDrawer.SetSortingOrder(sortingOrder);
            loopPathDrawer.SetSortingOrder(sortingOrder);

            pathDrawer.HidePath();
            loopPathDrawer.HidePath();
        }

        public void DrawPath(PerformantList<PathDrawerData> drawList) 
        {
            if (connector.SnapedPath)
            {
                pathDrawer.DrawPaths(drawList);
                DrawLoopPath();

                ManageMaterial();
                ManageLineColor();
            }
            else
            {
                HidePath();
            }
        }

        private void DrawLoopPath()
        {
            var detail = connector.SnapedPath;

            PathEndPoints end = detail.GetComponent<PathEndPoints>();

            // A snapped path without a PathEndPoints component gets no loop line, and any loop
            // line drawn earlier is hidden.
            if (end)
            {
                // The loop ends at the snapped path's left position when the vehicle moves
                // Backward, and at its right position for any other direction.
                Vector3 loop_orbit_point = (connector.TargetVehicle.MovementDirection == Direction.Backward) ? end.LeftPosition : end.RightPosition;

                PathDrawerData loop = new PathDrawerData(detail, connector.TargetVehicle.MovementDirection, null, loop_orbit_point);

                loopPathDrawer.DrawPath(loop);
            }
            else
            {
                loopPathDrawer.HidePath();
            }
        }

        private void ManageMaterial()
        {
            if (!connector.SnapedPathBlocked)
            {
                if (isUsingBlockedMat)
                {
                    // If the material is missing, the assignment is skipped but the flag still
                    // flips. No retry happens until the blocked state changes again.
                    if (normalPath_Material)
                    {
                        pathDrawer.SetMaterial(normalPath_Material);
                        loopPathDrawer.SetMaterial(normalPath_Material);
                    }

                    isUsingBlockedMat = false;
                }
            }
            else
            {
                // Mirrors the branch above: the blocked material is applied once, on the first
                // call after the snap becomes blocked.
                if (isUsingBlockedMat == false)
                {
                    if (blockedPath_Material)
                    {
                        pathDrawer.SetMaterial(blockedPath_Material);
                        loopPathDrawer.SetMaterial(blockedPath_Material);
                    }

                    isUsingBlockedMat = true;
                }
            }
        }

        private void ManageLineColor()
        {
            if (!connector.SnapedPathBlocked)
            {
                if (hasChangedColor)
                {
                    pathDrawer.SetColor(connector.TargetVehicleColor.MyColor);
                    loopPathDrawer.SetColor(connector.TargetVehicleColor.MyColor);

                    hasChangedColor = false;
                }
            }
            else
            {
                if (hasChangedColor == false)
                {
                    // While blocked, the main line turns white and the loop line takes
                    // GameColorType.DefaultColor, so the two lines can differ in color.
                    pathDrawer.SetColor(Color.white);
                    loopPathDrawer.SetColor(GameColorType.DefaultColor);

                    hasChangedColor = true;
                }
            }
        }

        public void HidePath()
        {
            pathDrawer.HidePath();
            loopPathDrawer.HidePath();
        }
    }
}
