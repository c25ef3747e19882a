/*
 * Keeps one daily mission definition in memory and mirrors every change to GDEDataManager. A
 * record gets its key from a constructor or from a load. LoadFromDict copies the schema fields out
 * of a dictionary, and then LoadFromSavedData lays any saved values over them, so runtime changes
 * written by the setters survive a reload. The setters and LoadFromSavedData build the same
 * saved-data key, "<record key>_<field name>", so a record loaded as "daily_2" keeps its
 * RewardCoin under "daily_2_RewardCoin".
 */
namespace GameDataEditor
{
    /// <summary>
    /// Record for one daily mission definition (schema "DailyMission"); every setter writes through to
    /// GDEDataManager under "&lt;_key&gt;_&lt;FieldName&gt;".
    /// </summary>
    public class GDEDailyMissionData : IGDEData
    {
        /// <summary>
        /// Backing fields, filled directly by the two Load methods so loading saves nothing back.
        /// </summary>
        private int _Id;
        private string _MissionName;
        private string _MissionIcon;
        private int _CompleteTag;
        private string _ExtraParam;
        private int _RewardCoin;
        private int _RewardDiamond;
        private int _RewardExpr;
        private int _RewardAction;
        /// <summary>
        /// The parameterless constructor leaves the key empty until a Load method replaces it.
        /// </summary>
        public GDEDailyMissionData()
        {
            _key = string.Empty;
        }
        public GDEDailyMissionData(string key)
        {
            _key = key;
        }
        /// <summary>
        /// Each name is the dictionary field name and the suffix of the saved-data key.
        /// </summary>
        private static string IdKey = "Id";
        private static string MissionNameKey = "MissionName";
        private static string MissionIconKey = "MissionIcon";
        private static string CompleteTagKey = "CompleteTag";
        private static string ExtraParamKey = "ExtraParam";
        private static string RewardCoinKey = "RewardCoin";
        private static string RewardDiamondKey = "RewardDiamond";
        private static string RewardExprKey = "RewardExpr";
        private static string RewardActionKey = "RewardAction";
        /// <summary>
        /// Id is the mission's own number from the record, separate from the record key used in
        /// saved-data names.
        /// </summary>
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // A write happens only when the value changes, so repeated assignments of the same
                // Id cost nothing.
                if (_Id != value)
                {
                    _Id = value;
                    GDEDataManager.SetInt(_key + "_" + IdKey, _Id);
                }
            }
        }
        public string MissionName
        {
            get
            {
                return _MissionName;
            }
            set
            {
                // String comparison is by value, so an equal but separate string is not saved
                // again.
                if (_MissionName != value)
                {
                    _MissionName = value;
                    GDEDataManager.SetString(_key + "_" + MissionNameKey, _MissionName);
                }
            }
        }
        public string MissionIcon
        {
            get
            {
                return _MissionIcon;
            }
            set
            {
                if (_MissionIcon != value)
                {
                    _MissionIcon = value;
                    GDEDataManager.SetString(_key + "_" + MissionIconKey, _MissionIcon);
                }
            }
        }
        public int CompleteTag
        {
            get
            {
                return _CompleteTag;
            }
            set
            {
                if (_CompleteTag != value)
                {
                    _CompleteTag = value;
                    GDEDataManager.SetInt(_key + "_" + CompleteTagKey, _CompleteTag);
                }
            }
        }
        public string ExtraParam
        {
            get
            {
                return _ExtraParam;
            }
            set
            {
                if (_ExtraParam != value)
                {
                    _ExtraParam = value;
                    GDEDataManager.SetString(_key + "_" + ExtraParamKey, _ExtraParam);
                }
            }
        }
        public int RewardCoin
        {
            get
            {
                return _RewardCoin;
            }
            set
            {
                // Any int is accepted, negatives included; the reward fields carry no range check.
                if (_RewardCoin != value)
                {
                    _RewardCoin = value;
                    GDEDataManager.SetInt(_key + "_" + RewardCoinKey, _RewardCoin);
                }
            }
        }
        public int RewardDiamond
        {
            get
            {
                return _RewardDiamond;
            }
            set
            {
                if (_RewardDiamond != value)
                {
                    _RewardDiamond = value;
                    GDEDataManager.SetInt(_key + "_" + RewardDiamondKey, _RewardDiamond);
                }
            }
        }
        public int RewardExpr
        {
            get
            {
                return _RewardExpr;
            }
            set
            {
                if (_RewardExpr != value)
                {
                    _RewardExpr = value;
                    GDEDataManager.SetInt(_key + "_" + RewardExprKey, _RewardExpr);
                }
            }
        }
        public int RewardAction
        {
            get
            {
                return _RewardAction;
            }
            set
            {
                if (_RewardAction != value)
                {
                    _RewardAction = value;
                    GDEDataManager.SetInt(_key + "_" + RewardActionKey, _RewardAction);
                }
            }
        }
        public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
        {
            // The key is set first so the saved-data lookup below, and later setter writes, use
            // this record's key.
            _key = dataKey;
            // With no dictionary only saved data is read, so fields never saved keep their current
            // values.
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            // Dictionary values are read first; the saved-data pass after them overrides any field
            // that has a saved value.
            dict.TryGetInt(IdKey, out _Id);
            dict.TryGetString(MissionNameKey, out _MissionName);
            dict.TryGetString(MissionIconKey, out _MissionIcon);
            dict.TryGetInt(CompleteTagKey, out _CompleteTag);
            dict.TryGetString(ExtraParamKey, out _ExtraParam);
            dict.TryGetInt(RewardCoinKey, out _RewardCoin);
            dict.TryGetInt(RewardDiamondKey, out _RewardDiamond);
            dict.TryGetInt(RewardExprKey, out _RewardExpr);
            dict.TryGetInt(RewardActionKey, out _RewardAction);
            LoadFromSavedData(dataKey);
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // Each Get is given the field's current value as its fallback, so a key with nothing
            // saved leaves that field unchanged; for example, RewardDiamond read as 5 from the
            // dictionary stays 5.
            _Id = GDEDataManager.GetInt(_key + "_" + IdKey, _Id);
            _MissionName = GDEDataManager.GetString(_key + "_" + MissionNameKey, _MissionName);
            _MissionIcon = GDEDataManager.GetString(_key + "_" + MissionIconKey, _MissionIcon);
            _CompleteTag = GDEDataManager.GetInt(_key + "_" + CompleteTagKey, _CompleteTag);
            _ExtraParam = GDEDataManager.GetString(_key + "_" + ExtraParamKey, _ExtraParam);
            _RewardCoin = GDEDataManager.GetInt(_key + "_" + RewardCoinKey, _RewardCoin);
            _RewardDiamond = GDEDataManager.GetInt(_key + "_" + RewardDiamondKey, _RewardDiamond);
            _RewardExpr = GDEDataManager.GetInt(_key + "_" + RewardExprKey, _RewardExpr);
            _RewardAction = GDEDataManager.GetInt(_key + "_" + RewardActionKey, _RewardAction);
        }
    }
}
