/*
 * Holds the game's remote-tunable values with local defaults. Once Init has run, it refreshes all
 * five values from Firebase Remote Config when fetched data is announced. Each value starts from
 * its last locally saved copy and falls back to the default given here.
 */
namespace Railways.SDK.RemoteConfig
{
    public static class RemoteConfigData
    {
        public static bool Initialized = false;
        public static void Init()
        {
            if (!Initialized)
            {
                // This goes through the OnDataFetched setter, so if data was already fetched the
                // refresh runs at once.
                Firebase.OnDataFetched += RefreshData;
                Initialized = true;
            }
        }

        private static void RefreshData()
        {
            Rate_Us_First.RefreshData();
            Rate_Us_Frequency.RefreshData();
            Endless_MaxSpeed.RefreshData();
            Endless_Passenger_To_IncreaseSpeed.RefreshData();
            Endless_Passenger_To_MaxSpeed.RefreshData();
        }

        public static RemoteLongData Rate_Us_First = new RemoteLongData("Rate_Us_First", 5);
        public static RemoteLongData Rate_Us_Frequency = new RemoteLongData("Rate_Us_Frequency", 10);
        public static RemoteDoubleData Endless_MaxSpeed = new RemoteDoubleData("Endless_Max_Speed", 8);
        public static RemoteDoubleData Endless_Passenger_To_MaxSpeed = new RemoteDoubleData("Endless_Passenger_To_Max", 400);
        public static RemoteLongData Endless_Passenger_To_IncreaseSpeed = new RemoteLongData("Endless_Passenger_To_IncreaseSpeed", 5);
    }
}
