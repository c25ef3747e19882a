/*
 * Holds one record of four fields, an integer Id, an integer ItemType and the strings ItemKey and
 * ItemName, identified by _key. LoadFromDict takes values from a dictionary, then
 * LoadFromSavedData reads GDEDataManager entries stored under the key, an underscore and the field
 * name. Each setter writes the new value back under that same combined key. The reset methods call
 * ResetToDefault for a field and then read that field again from the dictionary GDEDataManager
 * returns for _key. _key must be set by a constructor or a load before any setter or reset,
 * because every stored name is built from it.
 */
namespace GameDataEditor
{
    public class GDEMonthFragmentData : IGDEData
    {
        private int _Id;
        private int _ItemType;
        private string _ItemKey;
        private string _ItemName;
        public GDEMonthFragmentData()
        {
            _key = string.Empty;
        }
        public GDEMonthFragmentData(string key)
        {
            _key = key;
        }
        /// <summary>
        /// These are the field suffixes. With _key "m1", Id is stored under "m1_Id" and ItemName
        /// under "m1_ItemName".
        /// </summary>
        private static string IdKey = "Id";
        private static string ItemTypeKey = "ItemType";
        private static string ItemKeyKey = "ItemKey";
        private static string ItemNameKey = "ItemName";
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Assigning the value the field already holds makes no SetInt call. The other
                // three setters follow the same rule.
                if (_Id != value)
                {
                    _Id = value;
                    GDEDataManager.SetInt(_key + "_" + IdKey, _Id);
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
        public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
        {
            _key = dataKey;
            // With a null dictionary the fields keep the values they already hold. Only the saved
            // data is applied over them.
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            // A TryGet call writes straight into its backing field through out, so the setters and
            // their save calls are bypassed while loading.
            dict.TryGetInt(IdKey, out _Id);
            dict.TryGetInt(ItemTypeKey, out _ItemType);
            dict.TryGetString(ItemKeyKey, out _ItemKey);
            dict.TryGetString(ItemNameKey, out _ItemName);
            // Saved data is read after the dictionary, and each field's current value is passed to
            // the Get call. A value stored earlier through a setter therefore replaces the
            // dictionary value.
            LoadFromSavedData(dataKey);
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            _Id = GDEDataManager.GetInt(_key + "_" + IdKey, _Id);
            _ItemType = GDEDataManager.GetInt(_key + "_" + ItemTypeKey, _ItemType);
            _ItemKey = GDEDataManager.GetString(_key + "_" + ItemKeyKey, _ItemKey);
            _ItemName = GDEDataManager.GetString(_key + "_" + ItemNameKey, _ItemName);
        }
        public void Reset_Id()
        {
            GDEDataManager.ResetToDefault(_key, IdKey);
            System.Collections.Generic.Dictionary<string, object> dict;
            // The dictionary is fetched after ResetToDefault. Reading it first would restore the
            // field from the entry as it stood before the reset.
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(IdKey, out _Id);
        }
        public void Reset_ItemType()
        {
            GDEDataManager.ResetToDefault(_key, ItemTypeKey);
            System.Collections.Generic.Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetInt(ItemTypeKey, out _ItemType);
        }
        public void Reset_ItemKey()
        {
            GDEDataManager.ResetToDefault(_key, ItemKeyKey);
            System.Collections.Generic.Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetString(ItemKeyKey, out _ItemKey);
        }
        public void Reset_ItemName()
        {
            GDEDataManager.ResetToDefault(_key, ItemNameKey);
            System.Collections.Generic.Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            dict.TryGetString(ItemNameKey, out _ItemName);
        }
        public void ResetAll()
        {
            GDEDataManager.ResetToDefault(_key, IdKey);
            GDEDataManager.ResetToDefault(_key, ItemKeyKey);
            GDEDataManager.ResetToDefault(_key, ItemTypeKey);
            GDEDataManager.ResetToDefault(_key, ItemNameKey);
            System.Collections.Generic.Dictionary<string, object> dict;
            GDEDataManager.Get(_key, out dict);
            // LoadFromDict runs LoadFromSavedData again after reading the dictionary, so all four
            // fields are refreshed together.
            LoadFromDict(_key, dict);
        }
    }
}
