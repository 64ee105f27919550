/*
 * Serializable pair of a sheet name and its numeric identifier.
 */
namespace Assets.SimpleLocalization
{
    [System.Serializable]
    public struct Sheet
    {
        public string Name;
        public long Id;
    }
}
