/*
 * Typed wrappers for single Remote Config entries that keep their current value saved locally
 * under the entry ID. The constructor loads the saved value or the default. Each subclass's
 * RefreshData reads the matching typed field of the Firebase ConfigValue and assigns it, which
 * also saves it. The base refresh does nothing, so only the bool, long, double and string
 * subclasses pick up remote values.
 */
using BayatGames.SaveGameFree;
using Railways.SaveSystem;

namespace Railways.SDK.RemoteConfig
{
    public class RemoteGenericData<T>
    {
        #region Properties

        protected string ID;
        protected T DefaultValue;
        private T _value;
        public T Value
        {
            get { return _value; }
            // Every assignment writes through to local storage, including the one in the
            // constructor, so the saved copy tracks Value.
            protected set
            {
                _value = value;
                SaveManager.SaveLocal(ID, _value);
            }
        }
        protected global::Firebase.RemoteConfig.ConfigValue ConfigValue
        {
            get
            {
                return global::Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(ID);
            }
        }

        #endregion

        public RemoteGenericData(string id, T defaultValue)
        {
            this.ID = id;
            this.DefaultValue = defaultValue;
            // On first run nothing has been saved, so Value starts at defaultValue and is
            // immediately stored.
            Value = SaveManager.LoadLocal(id, defaultValue);
        }

        public virtual void RefreshData() { }
    }

    public class RemoteBoolData : RemoteGenericData<bool>
    {
        public RemoteBoolData(string id, bool defaultVal) : base(id, defaultVal)
        {
        }

        public override void RefreshData()
        {
            Value = ConfigValue.BooleanValue;
        }
    }

    public class RemoteLongData : RemoteGenericData<long>
    {
        public RemoteLongData(string id, long defaultVal) : base(id, defaultVal)
        {
        }

        public override void RefreshData()
        {
            Value = ConfigValue.LongValue;
        }
    }

    public class RemoteDoubleData : RemoteGenericData<double>
    {
        public RemoteDoubleData(string id, double defaultVal) : base(id, defaultVal)
        {
        }

        public override void RefreshData()
        {
            Value = ConfigValue.DoubleValue;
        }
    }
    public class RemoteStringData : RemoteGenericData<string>
    {
        public RemoteStringData(string id, string defaultVal) : base(id, defaultVal)
        {
        }

        public override void RefreshData()
        {
            Value = ConfigValue.StringValue;
        }
    }

}
