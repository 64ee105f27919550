using BayatGames.SaveGameFree;
using CloudOnce;
using CloudOnce.CloudPrefs;
using Railways.SDK;
using System.Collections.Generic;
using UnityEngine;

namespace Railways.SaveSystem
{
    /// <summary>
    /// Handles the save and load more conveniant for Railways project only.
    /// </summary>
    public static class SaveManager
    {
        /// <summary>
        /// Forwards SDKManager's cloud-load event. Each Initialize call adds another forwarding
        /// handler.
        /// </summary>
        public static System.Action OnCloudSaveFileLoaded { get; set; }

        public static void Initialize()
        {
            // Binding to the save manager.
            SDKManager.OnCloudSaveFileLoaded += () => OnCloudSaveFileLoaded?.Invoke();
        }

        /// <summary>
        /// One CloudInt per key is cached. The persistence type is fixed on the key's first use,
        /// and later type arguments are ignored.
        /// </summary>
        static readonly Dictionary<string, CloudInt> IntStorage = new Dictionary<string, CloudInt>();

        /// <summary>
        /// Saves the given value for given key in an int
        /// </summary> 
        /// <param name="key">Key code</param>
        /// <param name="value">A value whicn you want to save</param>
        /// <param name="type">Persistence type. It defaults to PersistenceType.Highest</param>
        /// <param name="autoSaveToCloud">Do you want to auto save it? If you don't call save to cloud it will wait.</param>
        public static void Save(string key, int value, PersistenceType type = PersistenceType.Highest, bool autoSaveToCloud = true)
        {
            if (!IntStorage.ContainsKey(key))
            {
                // The default is 0, so a key that was never saved loads as 0.
                IntStorage.Add(key, new CloudOnce.CloudPrefs.CloudInt(key, type, 0));
            }
            IntStorage[key].Value = value;
            // Each call saves the whole cloud storage. To batch writes, pass false and call
            // SaveToCloud once.
            if (autoSaveToCloud) SaveToCloud();
        }

        /// <summary>
        /// Saves the save file to the cloud.
        /// </summary>
        public static void SaveToCloud()
        {
            Cloud.Storage.Save();
        }

        /// <summary>
        /// Loads value from given save code. If there is no value with the given key then it returns the 0.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int Load(string key, PersistenceType type = PersistenceType.Highest)
        {
            if (!IntStorage.ContainsKey(key))
            {
                // Create if not exist;
                IntStorage.Add(key, new CloudOnce.CloudPrefs.CloudInt(key, type, 0));
            }
            return IntStorage[key].Value;
        }

        public static void SaveLocal<T>(string key, T value)
        {
            // Local values go through SaveGameFree, not the cloud prefs, so they are not synced to
            // the cloud.
            SaveGame.Save(key, value);
        }

        public static T LoadLocal<T>(string key, T defaultValue)
        {
            return SaveGame.Load(key, defaultValue);
        }
    }

    /// <summary>
    /// Both fields default to true, so a missing save enables music and sound.
    /// </summary>
    internal class SettingsSaveClass
    {
        // Is music enabled.
        public bool music = true;
        // Is sound effects enabled.
        public bool sound = true;
    }
}
