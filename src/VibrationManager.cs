/*
 * Vibrates the device when the saved vibration setting allows it. The setting is read from local
 * save on first access (default true) and cached; setting it updates both the cache and the save.
 */
using Railways.SaveSystem;
using UnityEngine;

namespace Railways
{
    public static class VibrationManager
    {
        public enum VibrationType { Light, Heavy }

        const string SaveCode = "vibration";
        /// <summary>
        /// Null means the setting has not been loaded yet.
        /// </summary>
        static bool? enabled;

        public static bool VibrationEnabled
        {
            get => enabled ??= SaveManager.LoadLocal(SaveCode, true);
            set
            {
                enabled = value;
                SaveManager.SaveLocal(SaveCode, value);
            }
        }

        public static void VibrateLight() => Vibrate(VibrationType.Light);

        public static void VibrateHeavy() => Vibrate(VibrationType.Heavy);

        // Handheld.Vibrate has a single strength; the type is kept for the inspector settings.
        public static void Vibrate(VibrationType type)
        {
            if (VibrationEnabled)
                Handheld.Vibrate();
        }
    }
}
