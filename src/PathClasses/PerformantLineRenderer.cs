/*
 * Copies list positions into an array that grows on demand and hands it to the LineRenderer,
 * setting positionCount first so buffer entries past Count are ignored.
 */
using UnityEngine;

namespace Railways.PathClasses {
  // A LineRenderer fed from a PerformantList through a reused buffer.
  public class PerformantLineRenderer : MonoBehaviour {
    [SerializeField] LineRenderer line;

    Vector3[] buffer = new Vector3[0];

    public Color Color {
      set {
        Line.startColor = value;
        Line.endColor = value;
      }
    }

    LineRenderer Line {
      // Uses the serialized reference, else an existing LineRenderer, else adds one.
      get {
        if(line == null) {
          line = GetComponent<LineRenderer>();
          if(line == null) {
            line = gameObject.AddComponent<LineRenderer>();
          }
        }
        return line;
      }
    }

    public void Initialise(int capacity) {
      // Preallocating lets SetPositions skip growth for lists up to this size.
      buffer = new Vector3[capacity];
    }

    public void SetPositions(PerformantList<Vector3> positions) {
      if(buffer.Length < positions.Count) {
        // Grows only to the exact count; the buffer never shrinks.
        buffer = new Vector3[positions.Count];
      }
      for(int i = 0; i < positions.Count; i++) {
        buffer[i] = positions[i];
      }
      Line.positionCount = positions.Count;
      Line.SetPositions(buffer);
    }
  }
}
