/*
 * Holds one login-calendar day and mirrors each field change into GDEDataManager under "<record
 * key>_<field>". Loading takes the schema dictionary first, when there is one, and then lets saved
 * values replace it, so a day edited at runtime keeps its edit across reloads.
 */
namespace GameDataEditor
{
    /// <summary>
    /// Record for one day of the monthly login calendar (schema "DailyReward"); ItemKey is "Fragment",
    /// "Coin", "Diamond" or an item, and DoubleVIP the VIP level that doubles it (0: never).
    /// </summary>
    public class GDEDailyRewardData : IGDEData
    {
        /// <summary>
        /// Written directly by the Load methods, bypassing the setters, so loading writes nothing
        /// back.
        /// </summary>
        private string _ItemName;
        private int _ItemType;
        private string _ItemKey;
        private int _RewardAmount;
        private int _DoubleVIP;
        public GDEDailyRewardData()
        {
            _key = string.Empty;
        }
        /// <summary>
        /// Binds the record to a key at once, so setters save under it without a load.
        /// </summary>
        public GDEDailyRewardData(string key)
        {
            _key = key;
        }
        /// <summary>
        /// Shared between dictionary lookups and saved-data key suffixes, so renaming one changes
        /// both.
        /// </summary>
        private static string ItemNameKey = "ItemName";
        private static string ItemTypeKey = "ItemType";
        private static string ItemKeyKey = "ItemKey";
        private static string RewardAmountKey = "RewardAmount";
        private static string DoubleVIPKey = "DoubleVIP";
        public string ItemName
        {
            get
            {
                return _ItemName;
            }
            set
            {
                if (_ItemName != value)
                {
                    _ItemName = value;
                    GDEDataManager.SetString(_key + "_" + ItemNameKey, _ItemName);
                }
            }
        }
        public int ItemType
        {
            get
            {
                return _ItemType;
            }
            // ItemType is saved as an int; for a record keyed "day_3" the value goes under
            // "day_3_ItemType".
            set
            {
                if (_ItemType != value)
                {
                    _ItemType = value;
                    GDEDataManager.SetInt(_key + "_" + ItemTypeKey, _ItemType);
                }
            }
        }
        public string ItemKey
        {
            get
            {
                return _ItemKey;
            }
            set
            {
                if (_ItemKey != value)
                {
                    _ItemKey = value;
                    GDEDataManager.SetString(_key + "_" + ItemKeyKey, _ItemKey);
                }
            }
        }
        public int RewardAmount
        {
            get
            {
                return _RewardAmount;
            }
            set
            {
                if (_RewardAmount != value)
                {
                    _RewardAmount = value;
                    GDEDataManager.SetInt(_key + "_" + RewardAmountKey, _RewardAmount);
                }
            }
        }
        public int DoubleVIP
        {
            get
            {
                return _DoubleVIP;
            }
            set
            {
                // Saving happens only on a real change; setting DoubleVIP to the value it already
                // has writes nothing.
                if (_DoubleVIP != value)
                {
                    _DoubleVIP = value;
                    GDEDataManager.SetInt(_key + "_" + DoubleVIPKey, _DoubleVIP);
                }
            }
        }
        public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
        {
            // Set before anything else so the saved-data reads use this record's key.
            _key = dataKey;
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            // Each TryGet writes straight into its backing field through its out argument.
            dict.TryGetString(ItemNameKey, out _ItemName);
            dict.TryGetInt(ItemTypeKey, out _ItemType);
            dict.TryGetString(ItemKeyKey, out _ItemKey);
            dict.TryGetInt(RewardAmountKey, out _RewardAmount);
            dict.TryGetInt(DoubleVIPKey, out _DoubleVIP);
            LoadFromSavedData(dataKey);
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // The current field value is passed as the fallback, so a field with nothing saved
            // keeps what the dictionary gave it; with RewardAmount 100 in the dictionary and 200
            // saved, the result is 200.
            _ItemName = GDEDataManager.GetString(_key + "_" + ItemNameKey, _ItemName);
            _ItemType = GDEDataManager.GetInt(_key + "_" + ItemTypeKey, _ItemType);
            _ItemKey = GDEDataManager.GetString(_key + "_" + ItemKeyKey, _ItemKey);
            _RewardAmount = GDEDataManager.GetInt(_key + "_" + RewardAmountKey, _RewardAmount);
            _DoubleVIP = GDEDataManager.GetInt(_key + "_" + DoubleVIPKey, _DoubleVIP);
        }
    }
}
