/*
 * An empty component with no behavior of its own.
 */
using UnityEngine;

namespace Railways.PassengerSystem {
  public class StationOccupiedAreas : MonoBehaviour {
  }
}
