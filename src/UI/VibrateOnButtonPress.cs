/*
 * At Start, adds a click listener to the Button on the same object that calls
 * VibrationManager.Vibrate with the inspector-chosen type; without a Button it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Railways.UI
{
    public class VibrateOnButtonPress : MonoBehaviour
    {
        [SerializeField] VibrationManager.VibrationType vibrationType = default;

        Button button;

        private void Start()
        {
            button = GetComponent<Button>();
            if (button)
            {
                button.onClick.AddListener(Vibrate);
            }
        }

        void Vibrate()
        {
            VibrationManager.Vibrate(vibrationType);
        }
    }
}
