namespace BayatGames.SaveGameFree
{

    /// <summary>
    /// Defines the base directory to use when calling methods like <see cref="SaveGame.Save{T}(string, T, bool)"/>, <see cref="SaveGame.Save{T}(string, T, bool, bool, string)"/>, <see cref="SaveGame.Save{T}(string, T, bool, bool, int, string, string)"/>, etc.
    /// </summary>
    public enum SaveGamePath
    {

        /// <summary>
        /// Path is based on Application.persistentDataPath.
        /// </summary>
        PersistentDataPath = 0,

        /// <summary>
        /// Path is based on Application.dataPath.
        /// </summary>
        DataPath = 1,

    }

}
