/*
 * Holds one map level in memory and mirrors it in GDEDataManager. The fields cover its place
 * (Chapter, Number), kind, look, reward and recommendations, and the name, parameter and reward
 * text of three missions. LoadFromDict fills the fields from a dictionary, then LoadFromSavedData
 * reads each one again from the manager under "<key>_<FieldName>"; a null dictionary skips
 * straight to the saved read. After loading, each setter stores a changed value under the same
 * key: Locked through SetBool, strings through SetString, the rest through SetInt.
 */
namespace GameDataEditor
{
    /// <summary>
    /// Record for one level of the map (schema "MapLevel"). Type is 0 normal, 1 elite, 2 dungeon; Locked and
    /// Stars are the player's progress, saved through GDEDataManager like every field.
    /// </summary>
    public class GDEMapLevelData : IGDEData
    {
        /// <summary>
        /// Chapter and Number place the level on the map. MapName combines these two and ignores
        /// Type.
        /// </summary>
        private int _Chapter;
        private int _Number;
        /// <summary>
        /// Type and LevelType are separate fields under separate save keys, so changing one never
        /// changes the other.
        /// </summary>
        private int _Type;
        /// <summary>
        /// The only bool field, so it is the only one read and written with TryGetBool, GetBool and
        /// SetBool.
        /// </summary>
        private bool _Locked;
        /// <summary>
        /// Saved like any other int. Nothing in this class checks its range, so a caller setting
        /// Stars decides which values are valid.
        /// </summary>
        private int _Stars;
        private string _Background;
        private string _Icon;
        private int _LevelType;
        private int _LevelReward;
        private int _PortableArms;
        private int _RecommendPower;
        private string _RecommendWeapon;
        /// <summary>
        /// The three missions are kept as flat name, parameter and reward strings. All nine take
        /// part in both load methods, and each has its own save key.
        /// </summary>
        private string _Mission1Name;
        private string _Mission1Param;
        private string _Mission1Reward;
        private string _Mission2Name;
        private string _Mission2Param;
        private string _Mission2Reward;
        private string _Mission3Name;
        private string _Mission3Param;
        private string _Mission3Reward;
        /// <summary>
        /// Leaves the key empty until a load method sets it. A setter called before then composes
        /// its save key from the key as it stands.
        /// </summary>
        public GDEMapLevelData()
        {
            _key = string.Empty;
        }
        /// <summary>
        /// Takes the key but reads nothing; call LoadFromSavedData with it to fill the fields.
        /// </summary>
        public GDEMapLevelData(string key)
        {
            _key = key;
        }
        /// <summary>
        /// Each name is both the dictionary key LoadFromDict looks up and the suffix of the save
        /// key: key "lvl_1_2" with Stars gives "lvl_1_2_Stars". Renaming one stops values saved
        /// under the old name from being read.
        /// </summary>
        private static string ChapterKey = "Chapter";
        private static string NumberKey = "Number";
        private static string TypeKey = "Type";
        private static string LockedKey = "Locked";
        private static string StarsKey = "Stars";
        private static string BackgroundKey = "Background";
        private static string IconKey = "Icon";
        private static string LevelTypeKey = "LevelType";
        private static string LevelRewardKey = "LevelReward";
        private static string PortableArmsKey = "PortableArms";
        private static string RecommendPowerKey = "RecommendPower";
        private static string RecommendWeaponKey = "RecommendWeapon";
        private static string Mission1NameKey = "Mission1Name";
        private static string Mission1ParamKey = "Mission1Param";
        private static string Mission1RewardKey = "Mission1Reward";
        private static string Mission2NameKey = "Mission2Name";
        private static string Mission2ParamKey = "Mission2Param";
        private static string Mission2RewardKey = "Mission2Reward";
        private static string Mission3NameKey = "Mission3Name";
        private static string Mission3ParamKey = "Mission3Param";
        private static string Mission3RewardKey = "Mission3Reward";
        public int Chapter
        {
            get
            {
                return _Chapter;
            }
            set
            {
                if (_Chapter != value)
                {
                    _Chapter = value;
                    // MapName reads _Chapter directly, so a new chapter set here changes the name
                    // key it returns at once.
                    GDEDataManager.SetInt(_key + "_" + ChapterKey, _Chapter);
                }
            }
        }
        public int Number
        {
            get
            {
                return _Number;
            }
            set
            {
                if (_Number != value)
                {
                    _Number = value;
                    GDEDataManager.SetInt(_key + "_" + NumberKey, _Number);
                }
            }
        }
        public int Type
        {
            get
            {
                return _Type;
            }
            set
            {
                if (_Type != value)
                {
                    _Type = value;
                    GDEDataManager.SetInt(_key + "_" + TypeKey, _Type);
                }
            }
        }
        public bool Locked
        {
            get
            {
                return _Locked;
            }
            set
            {
                // Writes only when the flag changes, so locking an already locked level makes no
                // SetBool call.
                if (_Locked != value)
                {
                    _Locked = value;
                    GDEDataManager.SetBool(_key + "_" + LockedKey, _Locked);
                }
            }
        }
        public int Stars
        {
            get
            {
                return _Stars;
            }
            set
            {
                // An unchanged star count is not written again: setting 3 over 3 makes no SetInt
                // call.
                if (_Stars != value)
                {
                    _Stars = value;
                    GDEDataManager.SetInt(_key + "_" + StarsKey, _Stars);
                }
            }
        }
        public string Background
        {
            get
            {
                return _Background;
            }
            set
            {
                // For strings, != compares the text, so an equal string from elsewhere makes no
                // write. Null and the empty string differ, though, so changing between them does
                // write.
                if (_Background != value)
                {
                    _Background = value;
                    GDEDataManager.SetString(_key + "_" + BackgroundKey, _Background);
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
        public int LevelType
        {
            get
            {
                return _LevelType;
            }
            set
            {
                if (_LevelType != value)
                {
                    _LevelType = value;
                    GDEDataManager.SetInt(_key + "_" + LevelTypeKey, _LevelType);
                }
            }
        }
        public int LevelReward
        {
            get
            {
                return _LevelReward;
            }
            set
            {
                if (_LevelReward != value)
                {
                    _LevelReward = value;
                    GDEDataManager.SetInt(_key + "_" + LevelRewardKey, _LevelReward);
                }
            }
        }
        public int PortableArms
        {
            get
            {
                return _PortableArms;
            }
            set
            {
                if (_PortableArms != value)
                {
                    _PortableArms = value;
                    GDEDataManager.SetInt(_key + "_" + PortableArmsKey, _PortableArms);
                }
            }
        }
        public int RecommendPower
        {
            get
            {
                return _RecommendPower;
            }
            set
            {
                if (_RecommendPower != value)
                {
                    _RecommendPower = value;
                    GDEDataManager.SetInt(_key + "_" + RecommendPowerKey, _RecommendPower);
                }
            }
        }
        public string RecommendWeapon
        {
            get
            {
                return _RecommendWeapon;
            }
            set
            {
                if (_RecommendWeapon != value)
                {
                    _RecommendWeapon = value;
                    GDEDataManager.SetString(_key + "_" + RecommendWeaponKey, _RecommendWeapon);
                }
            }
        }
        public string Mission1Name
        {
            get
            {
                return _Mission1Name;
            }
            set
            {
                if (_Mission1Name != value)
                {
                    _Mission1Name = value;
                    GDEDataManager.SetString(_key + "_" + Mission1NameKey, _Mission1Name);
                }
            }
        }
        public string Mission1Param
        {
            get
            {
                return _Mission1Param;
            }
            set
            {
                if (_Mission1Param != value)
                {
                    _Mission1Param = value;
                    GDEDataManager.SetString(_key + "_" + Mission1ParamKey, _Mission1Param);
                }
            }
        }
        public string Mission1Reward
        {
            get
            {
                return _Mission1Reward;
            }
            set
            {
                if (_Mission1Reward != value)
                {
                    _Mission1Reward = value;
                    GDEDataManager.SetString(_key + "_" + Mission1RewardKey, _Mission1Reward);
                }
            }
        }
        public string Mission2Name
        {
            get
            {
                return _Mission2Name;
            }
            set
            {
                if (_Mission2Name != value)
                {
                    _Mission2Name = value;
                    GDEDataManager.SetString(_key + "_" + Mission2NameKey, _Mission2Name);
                }
            }
        }
        public string Mission2Param
        {
            get
            {
                return _Mission2Param;
            }
            set
            {
                if (_Mission2Param != value)
                {
                    _Mission2Param = value;
                    GDEDataManager.SetString(_key + "_" + Mission2ParamKey, _Mission2Param);
                }
            }
        }
        public string Mission2Reward
        {
            get
            {
                return _Mission2Reward;
            }
            set
            {
                if (_Mission2Reward != value)
                {
                    _Mission2Reward = value;
                    GDEDataManager.SetString(_key + "_" + Mission2RewardKey, _Mission2Reward);
                }
            }
        }
        public string Mission3Name
        {
            get
            {
                return _Mission3Name;
            }
            set
            {
                if (_Mission3Name != value)
                {
                    _Mission3Name = value;
                    GDEDataManager.SetString(_key + "_" + Mission3NameKey, _Mission3Name);
                }
            }
        }
        public string Mission3Param
        {
            get
            {
                return _Mission3Param;
            }
            set
            {
                if (_Mission3Param != value)
                {
                    _Mission3Param = value;
                    GDEDataManager.SetString(_key + "_" + Mission3ParamKey, _Mission3Param);
                }
            }
        }
        public string Mission3Reward
        {
            get
            {
                return _Mission3Reward;
            }
            set
            {
                if (_Mission3Reward != value)
                {
                    _Mission3Reward = value;
                    GDEDataManager.SetString(_key + "_" + Mission3RewardKey, _Mission3Reward);
                }
            }
        }
        public const int TYPE_NORMAL = 0;
        public const int TYPE_ELITE = 1;
        /// <summary>
        /// The localization key of the level's name, e.g. "map-name-1-2".
        /// </summary>
        public string MapName()
        {
            // Type is not part of the key, so a normal and an elite level with the same Chapter
            // and Number share one name key. Chapter 3, number 10 gives "map-name-3-10".
            return "map-name-" + _Chapter + "-" + _Number;
        }
        public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
        {
            // The key is set first, so both branches below, and any setter called afterwards, use
            // dataKey.
            _key = dataKey;
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            // Each Try call assigns its field through its out argument even when the key is
            // missing, so no field keeps a value from before this load.
            dict.TryGetInt(ChapterKey, out _Chapter);
            dict.TryGetInt(NumberKey, out _Number);
            dict.TryGetInt(TypeKey, out _Type);
            dict.TryGetBool(LockedKey, out _Locked);
            dict.TryGetInt(StarsKey, out _Stars);
            dict.TryGetString(BackgroundKey, out _Background);
            dict.TryGetString(IconKey, out _Icon);
            dict.TryGetInt(LevelTypeKey, out _LevelType);
            dict.TryGetInt(LevelRewardKey, out _LevelReward);
            dict.TryGetInt(PortableArmsKey, out _PortableArms);
            dict.TryGetInt(RecommendPowerKey, out _RecommendPower);
            dict.TryGetString(RecommendWeaponKey, out _RecommendWeapon);
            dict.TryGetString(Mission1NameKey, out _Mission1Name);
            dict.TryGetString(Mission1ParamKey, out _Mission1Param);
            dict.TryGetString(Mission1RewardKey, out _Mission1Reward);
            dict.TryGetString(Mission2NameKey, out _Mission2Name);
            dict.TryGetString(Mission2ParamKey, out _Mission2Param);
            dict.TryGetString(Mission2RewardKey, out _Mission2Reward);
            dict.TryGetString(Mission3NameKey, out _Mission3Name);
            dict.TryGetString(Mission3ParamKey, out _Mission3Param);
            dict.TryGetString(Mission3RewardKey, out _Mission3Reward);
            // Comes after the dict reads, so the values read for this key, including Stars and
            // Locked, are read last. In the other order, the dictionary would overwrite what the
            // setters saved.
            LoadFromSavedData(dataKey);
        }
        public override void LoadFromSavedData(string dataKey)
        {
            // This method can run without LoadFromDict, so it sets the key itself.
            _key = dataKey;
            // Every read passes the field's current value as the second argument. After
            // LoadFromDict that is the dictionary value; after a bare call it is whatever the
            // record held.
            _Chapter = GDEDataManager.GetInt(_key + "_" + ChapterKey, _Chapter);
            _Number = GDEDataManager.GetInt(_key + "_" + NumberKey, _Number);
            _Type = GDEDataManager.GetInt(_key + "_" + TypeKey, _Type);
            // Reads Locked with GetBool, the same type its setter writes with SetBool.
            _Locked = GDEDataManager.GetBool(_key + "_" + LockedKey, _Locked);
            _Stars = GDEDataManager.GetInt(_key + "_" + StarsKey, _Stars);
            _Background = GDEDataManager.GetString(_key + "_" + BackgroundKey, _Background);
            _Icon = GDEDataManager.GetString(_key + "_" + IconKey, _Icon);
            _LevelType = GDEDataManager.GetInt(_key + "_" + LevelTypeKey, _LevelType);
            _LevelReward = GDEDataManager.GetInt(_key + "_" + LevelRewardKey, _LevelReward);
            _PortableArms = GDEDataManager.GetInt(_key + "_" + PortableArmsKey, _PortableArms);
            _RecommendPower = GDEDataManager.GetInt(_key + "_" + RecommendPowerKey, _RecommendPower);
            _RecommendWeapon = GDEDataManager.GetString(_key + "_" + RecommendWeaponKey, _RecommendWeapon);
            _Mission1Name = GDEDataManager.GetString(_key + "_" + Mission1NameKey, _Mission1Name);
            _Mission1Param = GDEDataManager.GetString(_key + "_" + Mission1ParamKey, _Mission1Param);
            _Mission1Reward = GDEDataManager.GetString(_key + "_" + Mission1RewardKey, _Mission1Reward);
            _Mission2Name = GDEDataManager.GetString(_key + "_" + Mission2NameKey, _Mission2Name);
            _Mission2Param = GDEDataManager.GetString(_key + "_" + Mission2ParamKey, _Mission2Param);
            _Mission2Reward = GDEDataManager.GetString(_key + "_" + Mission2RewardKey, _Mission2Reward);
            _Mission3Name = GDEDataManager.GetString(_key + "_" + Mission3NameKey, _Mission3Name);
            _Mission3Param = GDEDataManager.GetString(_key + "_" + Mission3ParamKey, _Mission3Param);
            // This is the last of the 21 reads. A new field needs a line here, a line in
            // LoadFromDict, a key constant and a setter, or it is neither loaded nor written.
            _Mission3Reward = GDEDataManager.GetString(_key + "_" + Mission3RewardKey, _Mission3Reward);
        }
    }
}
