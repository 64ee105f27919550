/*
 * Rebuilds the segment list that the line drawer renders, whenever UpdateLine runs while a path is
 * snapped. The list holds the vehicle's current path if it is a connector path, then the curve
 * from the connector to the snap hit point, then the snapped path from that hit point onward. The
 * curve is regenerated in place on the shared ConnectorPath from two control segments. Init must
 * be called before UpdateLine because it stores the connector and path and creates DrawList.
 */
using UnityEngine;
using Railways.PathClasses;
using Railways.Effects;
using Railways.VehicleClasses;

namespace Railways.PathConnectorClasses
{
    [System.Serializable]
    internal class DragablePathUpdate
    {
        [SerializeField, Range(0, 2)]
        private float startCurveFactor = 1f;
        [SerializeField, Range(0, 2)]
        private float endCurveFactor = 1f;
        [SerializeField, Range(0, 1)]
        private float connectorPathDivision = 0.5f;

        private PathConnector connector;
        private ConnectorPath connectorPath;

        public void Init(PathConnector pathConnector, ConnectorPath curvedPath)
        {
            connector = pathConnector;
            connectorPath = curvedPath;

            // UpdateLine adds at most three entries per call.
            DrawList = new PerformantList<PathDrawerData>(5);
        }

        public PerformantList<PathDrawerData> DrawList { get; private set; }

        public void UpdateLine()
        {
            // Without a snapped path the list is not cleared, so the drawer still receives the
            // entries from the last update.
            if (connector.SnapedPath)
            {
                DrawList.Clear();

                AddCurrentPath();

                AddConnectorPath();

                AddSnapedPath();
            }
        }

        private void AddCurrentPath()
        {
            Path.Type type = connector.TargetVehicle.CurrentPath.PathType;

            PathDrawerData currentPath = new PathDrawerData(
                connector.TargetVehicle.CurrentPath, connector.TargetVehicle.MovementDirection, connector.TargetVehicle.Position);

            // The vehicle's current path is drawn only while it is a connector path. On a normal
            // path it is left out, and the list then starts with the curve.
            if (type == Path.Type.Connector)
            {
                DrawList.Add(currentPath);
            }
        }

        private void AddSnapedPath()
        {
            PathDrawerData path = new PathDrawerData(connector.SnapedPath, connector.TargetVehicle.MovementDirection, connector.SnapedPathHitPoint);
            DrawList.Add(path);
        }

        private void AddConnectorPath()
        {
            connectorPath.CreatePath(CalculateCurveData(), connectorPathDivision);
            DrawList.Add(new PathDrawerData(connectorPath.Path));
        }

        private ConnectorPath.CurveData CalculateCurveData()
        {
            // Point A runs from one unit behind the connector, since transform.right is a unit
            // vector, up to the connector itself. Point B runs from the snap hit point toward
            // Calculate_B_End_Point. Each point carries its own serialized curve factor.
            return new ConnectorPath.CurveData()
            {
                //Last queued path - start with curve factor
                PointA = new ConnectorPath.CurveData.CurvePoint()
                {
                    Start = connector.transform.position - connector.GetDirection(),
                    End = connector.transform.position,
                    CurveFactor = startCurveFactor
                },

                //Snap path - end with curve factor
                PointB = new ConnectorPath.CurveData.CurvePoint()
                {
                    Start = connector.SnapedPathHitPoint,
                    End = Calculate_B_End_Point(),
                    CurveFactor = endCurveFactor
                }
            };
        }

        private Vector3 Calculate_B_End_Point()
        {
            PathPoints points = connector.SnapedPath.GetPathPoints();

            // The factor is 1 for a Backward-moving vehicle and -1 otherwise. For a forward-moving
            // vehicle, the end point therefore lies at the hit point minus the snapped path's
            // direction there.
            int inverseDirection = (connector.TargetVehicle.MovementDirection == Direction.Backward) ? 1 : -1;
            Vector3 dir = points.GetDirectionAtPosition(connector.SnapedPathHitPoint, true) * inverseDirection;
            return connector.SnapedPathHitPoint + dir;
        }

        public void SetConnectorPathDetailsToDefault()
        {
            connectorPath.CreateDetailedPath();
        }
    }
}
