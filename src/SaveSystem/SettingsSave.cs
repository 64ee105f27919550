/*
 * Persists the music and sound on/off state locally as one settings object. Init loads it once,
 * then saves on every volume change. Only a volume of exactly 1 is stored as on; any other volume
 * is stored as off and reloads as 0.
 */
using Railways.Sound;

namespace Railways.SaveSystem
{
    public static class SettingsSave
    {
        static readonly string SettingCode = "settings";

        public static void Init()
        {
            Load();

            SoundManager.OnMusicVolumeChanged += Save;
            SoundManager.OnSoundVolumeChanged += Save;
        }

        public static void Save()
        {
            SettingsSaveClass save = new SettingsSaveClass()
            {
                music = SoundManager.GlobalMusicVolume == 1,
                sound = SoundManager.GlobalSoundVolume == 1,
            };
            SaveManager.SaveLocal(SettingCode, save);
        }

        public static void Load()
        {
            SettingsSaveClass save = new SettingsSaveClass();
            save = SaveManager.LoadLocal(SettingCode, save);

            SoundManager.GlobalMusicVolume = save.music ? 1 : 0;
            SoundManager.GlobalSoundVolume = save.sound ? 1 : 0;
        }
    }
}
