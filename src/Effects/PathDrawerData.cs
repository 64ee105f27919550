using Railways.PathClasses;
using UnityEngine;

namespace Railways.Effects
{
    // One stretch of a path to draw: in travel direction, from StartPoint (or the path start) to EndPoint (or the path end).
    public struct PathDrawerData
    {
        public Path Path;
        public Direction Direction;
        public Vector3? StartPoint;
        public Vector3? EndPoint;

        public PathDrawerData(Path path, Direction direction = Direction.Forward, Vector3? startPoint = null, Vector3? endPoint = null)
        {
            Path = path;
            Direction = direction;
            StartPoint = startPoint;
            EndPoint = endPoint;
        }
    }
}
