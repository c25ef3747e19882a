/*
 * Holds one level drop and keeps GDEDataManager in step with it, saving each changed field under
 * "<record key>_<field>". LoadFromDict reads the schema dictionary, and then LoadFromSavedData
 * overrides it with saved values; with no dictionary, only the saved values are read.
 * DropResultController.SetReward reads ItemType to pick what to credit, ItemKey to find the item
 * and Max as the amount.
 */
namespace GameDataEditor
{
    /// <summary>
    /// Record for one drop of a level (schema "DropData"): MapId is "chapter_number_type", ItemType -1
    /// diamonds, 0-4 an ItemTypes value (fragments, or items by Icon) and 5 experience.
    /// </summary>
    public class GDEDropDataData : IGDEData
    {
        /// <summary>
        /// Backing fields; the Load methods write them directly, so loading causes no saves.
        /// </summary>
        private string _MapId;
        private int _Probability;
        private int _ItemType;
        private string _ItemKey;
        private string _Icon;
        private string _Desc;
        private int _Max;
        /// <summary>
        /// The key stays empty until a Load method sets it.
        /// </summary>
        public GDEDropDataData()
        {
            _key = string.Empty;
        }
        public GDEDropDataData(string key)
        {
            _key = key;
        }
        /// <summary>
        /// Each name is both the dictionary field name and the saved-data suffix.
        /// </summary>
        private static string MapIdKey = "MapId";
        private static string ProbabilityKey = "Probability";
        private static string ItemTypeKey = "ItemType";
        private static string ItemKeyKey = "ItemKey";
        private static string IconKey = "Icon";
        private static string DescKey = "Desc";
        private static string MaxKey = "Max";
        public string MapId
        {
            get
            {
                return _MapId;
            }
            set
            {
                if (_MapId != value)
                {
                    _MapId = value;
                    GDEDataManager.SetString(_key + "_" + MapIdKey, _MapId);
                }
            }
        }
        public int Probability
        {
            get
            {
                return _Probability;
            }
            set
            {
                // Saved only when it changes; the record itself does not interpret it.
                if (_Probability != value)
                {
                    _Probability = value;
                    GDEDataManager.SetInt(_key + "_" + ProbabilityKey, _Probability);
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
                // ItemType changes are saved like the others; -1 through 5 are the values
                // SetReward handles, and any other is skipped there.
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
        public string Icon
        {
            get
            {
                return _Icon;
            }
            set
            {
                if (_Icon != value)
                {
                    _Icon = value;
                    GDEDataManager.SetString(_key + "_" + IconKey, _Icon);
                }
            }
        }
        public string Desc
        {
            get
            {
                return _Desc;
            }
            set
            {
                if (_Desc != value)
                {
                    _Desc = value;
                    GDEDataManager.SetString(_key + "_" + DescKey, _Desc);
                }
            }
        }
        /// <summary>
        /// Max is the count SetReward adds to diamonds, fragments, stock or experience.
        /// </summary>
        public int Max
        {
            get
            {
                return _Max;
            }
            set
            {
                // With record key "drop_7", a new Max of 3 is saved under "drop_7_Max".
                if (_Max != value)
                {
                    _Max = value;
                    GDEDataManager.SetInt(_key + "_" + MaxKey, _Max);
                }
            }
        }
        public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
        {
            // The key is assigned before either path so both read saved data under this record.
            _key = dataKey;
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            // Dictionary values land in the fields first and are overridden below by any saved
            // ones.
            dict.TryGetString(MapIdKey, out _MapId);
            dict.TryGetInt(ProbabilityKey, out _Probability);
            dict.TryGetInt(ItemTypeKey, out _ItemType);
            dict.TryGetString(ItemKeyKey, out _ItemKey);
            dict.TryGetString(IconKey, out _Icon);
            dict.TryGetString(DescKey, out _Desc);
            dict.TryGetInt(MaxKey, out _Max);
            LoadFromSavedData(dataKey);
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // Each Get receives the current field as its fallback: a Max of 2 from the dictionary
            // with none saved stays 2, while a saved 4 replaces it.
            _MapId = GDEDataManager.GetString(_key + "_" + MapIdKey, _MapId);
            _Probability = GDEDataManager.GetInt(_key + "_" + ProbabilityKey, _Probability);
            _ItemType = GDEDataManager.GetInt(_key + "_" + ItemTypeKey, _ItemType);
            _ItemKey = GDEDataManager.GetString(_key + "_" + ItemKeyKey, _ItemKey);
            _Icon = GDEDataManager.GetString(_key + "_" + IconKey, _Icon);
            _Desc = GDEDataManager.GetString(_key + "_" + DescKey, _Desc);
            _Max = GDEDataManager.GetInt(_key + "_" + MaxKey, _Max);
        }
    }
}
