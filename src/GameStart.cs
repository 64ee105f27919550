/*
 * Runs the initializers for the save system, settings, remote config and both modes' level saves
 * once at load, in this order.
 */
using Railways.SaveSystem;
using Railways.SDK.RemoteConfig;
using UnityEngine;

namespace Railways
{
    public static class GameStart
    {
        [RuntimeInitializeOnLoadMethod]
        static void Initialize()
        {
            SaveManager.Initialize();
            SettingsSave.Init();
            RemoteConfigData.Init();
            TimedModeLevelSave.Initialize();
            EndlessModeLevelSave.Initialize();
        }
    }
}
