/*
 * Holds one day of the seven-day reward in memory and mirrors it in GDEDataManager: the day, the
 * diamonds and coins, and one item given by type, name and amount. LoadFromDict takes the values
 * from a dictionary and then calls LoadFromSavedData, which reads each again under
 * "<key>_<FieldName>"; a null dictionary goes straight to that read. Each property setter stores a
 * changed value under the same key, ItemName with SetString and the other five with SetInt.
 */
namespace GameDataEditor
{
    /// <summary>
    /// Record for one day of the seven-day sign-in (schema "SevenDayReward").
    /// </summary>
    public class GDESevenDayRewardData : IGDEData
    {
        /// <summary>
        /// Only the load methods assign these fields, and they write nothing back; a change that
        /// should be stored must go through the property.
        /// </summary>
        private int _Day;
        private int _Diamonds;
        private int _Coins;
        private int _ItemType;
        private string _ItemName;
        private int _ItemAmount;
        public GDESevenDayRewardData()
        {
            _key = string.Empty;
        }
        public GDESevenDayRewardData(string key)
        {
            _key = key;
        }
        /// <summary>
        /// The names serve as both dictionary keys and save-key suffixes: key "day_7" with Coins
        /// gives "day_7_Coins".
        /// </summary>
        private static string DayKey = "Day";
        private static string DiamondsKey = "Diamonds";
        private static string CoinsKey = "Coins";
        private static string ItemTypeKey = "ItemType";
        private static string ItemNameKey = "ItemName";
        private static string ItemAmountKey = "ItemAmount";
        public int Day
        {
            get
            {
                return _Day;
            }
            set
            {
                if (_Day != value)
                {
                    _Day = value;
                    GDEDataManager.SetInt(_key + "_" + DayKey, _Day);
                }
            }
        }
        public int Diamonds
        {
            get
            {
                return _Diamonds;
            }
            set
            {
                // Unchanged values are not written: giving Diamonds the amount it already holds
                // makes no SetInt call.
                if (_Diamonds != value)
                {
                    _Diamonds = value;
                    GDEDataManager.SetInt(_key + "_" + DiamondsKey, _Diamonds);
                }
            }
        }
        public int Coins
        {
            get
            {
                return _Coins;
            }
            set
            {
                if (_Coins != value)
                {
                    _Coins = value;
                    GDEDataManager.SetInt(_key + "_" + CoinsKey, _Coins);
                }
            }
        }
        public int ItemType
        {
            get
            {
                return _ItemType;
            }
            set
            {
                if (_ItemType != value)
                {
                    _ItemType = value;
                    GDEDataManager.SetInt(_key + "_" + ItemTypeKey, _ItemType);
                }
            }
        }
        public string ItemName
        {
            get
            {
                return _ItemName;
            }
            set
            {
                // For strings, != compares text, so an equal name from another source makes no
                // SetString call.
                if (_ItemName != value)
                {
                    _ItemName = value;
                    GDEDataManager.SetString(_key + "_" + ItemNameKey, _ItemName);
                }
            }
        }
        public int ItemAmount
        {
            get
            {
                return _ItemAmount;
            }
            set
            {
                if (_ItemAmount != value)
                {
                    _ItemAmount = value;
                    GDEDataManager.SetInt(_key + "_" + ItemAmountKey, _ItemAmount);
                }
            }
        }
        public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
        {
            _key = dataKey;
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            // Each out argument is assigned even when its key is missing, so this load leaves no
            // earlier field value in place.
            dict.TryGetInt(DayKey, out _Day);
            dict.TryGetInt(DiamondsKey, out _Diamonds);
            dict.TryGetInt(CoinsKey, out _Coins);
            dict.TryGetInt(ItemTypeKey, out _ItemType);
            dict.TryGetString(ItemNameKey, out _ItemName);
            dict.TryGetInt(ItemAmountKey, out _ItemAmount);
            // Placed after the dict reads, so the values read for this key come last. The other
            // order would let the dictionary overwrite them.
            LoadFromSavedData(dataKey);
        }
        public override void LoadFromSavedData(string dataKey)
        {
            // Sets the key here too, because this method also runs by itself. Each read below
            // passes the current field value as the second argument.
            _key = dataKey;
            _Day = GDEDataManager.GetInt(_key + "_" + DayKey, _Day);
            _Diamonds = GDEDataManager.GetInt(_key + "_" + DiamondsKey, _Diamonds);
            _Coins = GDEDataManager.GetInt(_key + "_" + CoinsKey, _Coins);
            _ItemType = GDEDataManager.GetInt(_key + "_" + ItemTypeKey, _ItemType);
            _ItemName = GDEDataManager.GetString(_key + "_" + ItemNameKey, _ItemName);
            _ItemAmount = GDEDataManager.GetInt(_key + "_" + ItemAmountKey, _ItemAmount);
        }
    }
}
