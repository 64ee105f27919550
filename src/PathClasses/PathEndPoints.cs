using UnityEngine;

namespace Railways.PathClasses {
  // Where vehicles enter (left, Direction.Forward) and leave (right) the visible part of a path, as path times.
  [RequireComponent(typeof(Path))]
  public class PathEndPoints : MonoBehaviour {
    [Range(0, 1)] public float leftEndPosition;
    [Range(0, 1)] public float rightEndPosition = 1;

    Path path;

    PathPoints Points {
      get {
        if(path == null) {
          path = GetComponent<Path>();
        }
        return path.GetPathPoints();
      }
    }

    public Vector3 LeftPosition => Points.GetPointAtTime(leftEndPosition);
    public Vector3 RightPosition => Points.GetPointAtTime(rightEndPosition);
    public int LeftIndex => Points.ConverteTimeToIndex(leftEndPosition);
    public int RightIndex => Points.ConverteTimeToIndex(rightEndPosition);
  }
}
