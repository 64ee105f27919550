/*
 * Places the object at a screen position given in pixels from the left and top edges, converted
 * once at start through the camera into world space.
 */
using Helper;
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI.MainMenuSystem {
    public class WorldButtonPositioner : MonoBehaviour {
        [SerializeField] private Camera camera;
        
        [Header("Screen Position")]
        [SerializeField] private float xPosition;
        [SerializeField] private float yPosition;

        void Start () {
            if (!camera) {
                camera = Camera.main;
            }

            // Screen y grows upward, so subtracting from Screen.height measures from the top; with
            // a height of 1920 and yPosition 100, the point lands at screen y 1820.
            var position = camera.ScreenToWorldPoint(new Vector3(xPosition, Screen.height - yPosition));
            
            // X is applied as a local coordinate, and y then as a world coordinate.
            transform.localPosition = new Vector3((position.x), 0);
            transform.position = new Vector3(transform.position.x, position.y);
        }
    }
}
