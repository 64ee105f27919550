// Stand-in for CloudOnce's providers (not the real plug-in): achievements recorded and logged, storage in a local JSON file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace CloudOnce.Internal.Providers
{
    public interface ICloudStorageProvider
    {
        void Save();
    }

    public class GenericAchievementsWrapper
    {
        public static readonly List<string> Unlocked = new List<string>();

        public void UnlockAchievement(string achievementId)
        {
            if (Unlocked.Contains(achievementId))
                return;
            Unlocked.Add(achievementId);
            Debug.Log("[CloudOnce] Achievement unlocked: " + achievementId);
        }

        public static int OverlaysShown { get; internal set; }

        /// <summary>
        /// CloudOnce opens the platform's achievements screen here, while this stub only counts the
        /// call and logs the unlocked list.
        /// </summary>
        public void ShowOverlay()
        {
            OverlaysShown++;
            Debug.Log("[CloudOnce] Achievements overlay, unlocked: " + string.Join(", ", Unlocked));
        }
    }
}

namespace CloudOnce.Internal
{
    sealed class LocalCloudStorage : Providers.ICloudStorageProvider
    {
        static Dictionary<string, int> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "CloudOnce.json");

        internal static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
            : new Dictionary<string, int>();

        internal static void Forget() => values = null;

        public void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
