/*
 * Maps a zero-based level index to the key its value is stored under. Timed mode uses the bare
 * code from the table. Every other mode prefixes the enum name and a hyphen, so index 2 in Endless
 * becomes "Endless-level3". Count is the table size the save classes loop over, and an index
 * outside the table throws.
 */
namespace Railways.SaveSystem
{
    public class LevelSaveCode
    {
        static string[] Codes = new string[]
        {
            "level1",
            "level2",
            "level3",
            "level4",
            "level5",
            "level6",
            "level7",
            "level8",
            "level9",
            "level10",
            "level11",
            "level12",
            "level13",
            "level14",
            "level15",
            "level16",
            "level17",
            "level18",
            "level19",
            "level20",
            "level21",
            "level22",
            "level23",
            "level24",
            "level25",
            "level26",
            "level27",
            "level28",
            "level29",
            "level30",
        };

        public static int Count { get { return Codes.Length; } }

        static public string GetSaveCode(int levelIndex, GameMode mode)
        {
            if (mode == GameMode.Timed) return Codes[levelIndex];
            return $"{mode}-{Codes[levelIndex]}";
        }

        static public string GetSaveCode(int levelIndex)
        {
            return GetSaveCode(levelIndex, GameModeManager.CurrentGameMode);
        }

        public static string GetSaveCodeForTimedMode(int levelIndex)
        {
            return GetSaveCode(levelIndex, GameMode.Timed);
        }

        public static string GetSaveCodeForEndlessMode(int levelIndex)
        {
            return GetSaveCode(levelIndex, GameMode.Endless);
        }
    }
}
