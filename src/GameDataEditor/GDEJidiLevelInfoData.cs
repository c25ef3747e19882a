/*
 * Holds one row of per-level base numbers in memory and mirrors it in GDEDataManager. LoadFromDict
 * fills the fields from a row dictionary and then calls LoadFromSavedData, which reads each field
 * again from GDEDataManager under "<key>_<FieldName>". When no dictionary is given, only that
 * saved read runs. After loading, each property setter changes its field and writes the new value
 * under the same composed key, which is the key LoadFromSavedData reads.
 */
namespace GameDataEditor
{
    /// <summary>
    /// Record for one level of a base (schema "JidiLevelInfo"): the bonuses at that level, in percent, and
    /// the price of the level.
    /// </summary>
    public class GDEJidiLevelInfoData : IGDEData
    {
        /// <summary>
        /// Both load methods assign these backing fields directly, so loading writes nothing back
        /// to GDEDataManager; only the property setters write.
        /// </summary>
        private int _JidiId;
        private int _JidiLevel;
        private int _HPAdd;
        private int _AttackAdd;
        private int _CrystalSpeed;
        private int _CrystalSlotLimit;
        private int _UpgradePrice;
        /// <summary>
        /// Leaves the key empty until LoadFromDict or LoadFromSavedData sets it. Every setter
        /// builds its save key from the current key, so set the key before changing a property.
        /// </summary>
        public GDEJidiLevelInfoData()
        {
            _key = string.Empty;
        }
        public GDEJidiLevelInfoData(string key)
        {
            _key = key;
        }
        /// <summary>
        /// These names are both the dictionary keys LoadFromDict looks up and the suffix of each
        /// save key. Renaming one stops values saved under the old name from being read back.
        /// </summary>
        private static string JidiIdKey = "JidiId";
        private static string JidiLevelKey = "JidiLevel";
        private static string HPAddKey = "HPAdd";
        private static string AttackAddKey = "AttackAdd";
        private static string CrystalSpeedKey = "CrystalSpeed";
        private static string CrystalSlotLimitKey = "CrystalSlotLimit";
        private static string UpgradePriceKey = "UpgradePrice";
        public int JidiId
        {
            get
            {
                return _JidiId;
            }
            set
            {
                // Writes only on a change: setting JidiId to the value it already holds makes no
                // GDEDataManager call.
                if (_JidiId != value)
                {
                    _JidiId = value;
                    // With key "base_2", this stores under "base_2_JidiId".
                    GDEDataManager.SetInt(_key + "_" + JidiIdKey, _JidiId);
                }
            }
        }
        public int JidiLevel
        {
            get
            {
                return _JidiLevel;
            }
            set
            {
                if (_JidiLevel != value)
                {
                    _JidiLevel = value;
                    GDEDataManager.SetInt(_key + "_" + JidiLevelKey, _JidiLevel);
                }
            }
        }
        public int HPAdd
        {
            get
            {
                return _HPAdd;
            }
            set
            {
                if (_HPAdd != value)
                {
                    _HPAdd = value;
                    GDEDataManager.SetInt(_key + "_" + HPAddKey, _HPAdd);
                }
            }
        }
        public int AttackAdd
        {
            get
            {
                return _AttackAdd;
            }
            set
            {
                if (_AttackAdd != value)
                {
                    _AttackAdd = value;
                    GDEDataManager.SetInt(_key + "_" + AttackAddKey, _AttackAdd);
                }
            }
        }
        public int CrystalSpeed
        {
            get
            {
                return _CrystalSpeed;
            }
            set
            {
                if (_CrystalSpeed != value)
                {
                    _CrystalSpeed = value;
                    GDEDataManager.SetInt(_key + "_" + CrystalSpeedKey, _CrystalSpeed);
                }
            }
        }
        public int CrystalSlotLimit
        {
            get
            {
                return _CrystalSlotLimit;
            }
            set
            {
                if (_CrystalSlotLimit != value)
                {
                    _CrystalSlotLimit = value;
                    GDEDataManager.SetInt(_key + "_" + CrystalSlotLimitKey, _CrystalSlotLimit);
                }
            }
        }
        public int UpgradePrice
        {
            get
            {
                return _UpgradePrice;
            }
            set
            {
                if (_UpgradePrice != value)
                {
                    _UpgradePrice = value;
                    GDEDataManager.SetInt(_key + "_" + UpgradePriceKey, _UpgradePrice);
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
            // C# requires a method to assign its out argument, so each call assigns its field even
            // when the key is missing from the dict.
            dict.TryGetInt(JidiIdKey, out _JidiId);
            dict.TryGetInt(JidiLevelKey, out _JidiLevel);
            dict.TryGetInt(HPAddKey, out _HPAdd);
            dict.TryGetInt(AttackAddKey, out _AttackAdd);
            dict.TryGetInt(CrystalSpeedKey, out _CrystalSpeed);
            dict.TryGetInt(CrystalSlotLimitKey, out _CrystalSlotLimit);
            dict.TryGetInt(UpgradePriceKey, out _UpgradePrice);
            // Runs after the dict reads, so the values read for this key come last. In the other
            // order, the dict would overwrite what the setters saved.
            LoadFromSavedData(dataKey);
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // The field's own value, just taken from the dict, is passed as GetInt's second
            // argument.
            _JidiId = GDEDataManager.GetInt(_key + "_" + JidiIdKey, _JidiId);
            _JidiLevel = GDEDataManager.GetInt(_key + "_" + JidiLevelKey, _JidiLevel);
            _HPAdd = GDEDataManager.GetInt(_key + "_" + HPAddKey, _HPAdd);
            _AttackAdd = GDEDataManager.GetInt(_key + "_" + AttackAddKey, _AttackAdd);
            _CrystalSpeed = GDEDataManager.GetInt(_key + "_" + CrystalSpeedKey, _CrystalSpeed);
            _CrystalSlotLimit = GDEDataManager.GetInt(_key + "_" + CrystalSlotLimitKey, _CrystalSlotLimit);
            _UpgradePrice = GDEDataManager.GetInt(_key + "_" + UpgradePriceKey, _UpgradePrice);
        }
    }
}
