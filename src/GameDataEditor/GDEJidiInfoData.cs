/*
 * Holds one base's id and price and saves each change to GDEDataManager under "<record key>_Id" or
 * "<record key>_Price". LoadFromDict takes the dictionary values, and then LoadFromSavedData lays
 * saved values over them; a null dictionary skips straight to the saved values.
 */
namespace GameDataEditor
{
    /// <summary>
    /// Record for one base (schema "JidiInfo"): its id and price.
    /// </summary>
    public class GDEJidiInfoData : IGDEData
    {
        private int _Id;
        private int _Price;
        public GDEJidiInfoData()
        {
            _key = string.Empty;
        }
        public GDEJidiInfoData(string key)
        {
            _key = key;
        }
        private static string IdKey = "Id";
        private static string PriceKey = "Price";
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (_Id != value)
                {
                    _Id = value;
                    GDEDataManager.SetInt(_key + "_" + IdKey, _Id);
                }
            }
        }
        public int Price
        {
            get
            {
                return _Price;
            }
            set
            {
                // A price set to the value it already has writes nothing.
                if (_Price != value)
                {
                    _Price = value;
                    GDEDataManager.SetInt(_key + "_" + PriceKey, _Price);
                }
            }
        }
        public override void LoadFromDict(string dataKey, System.Collections.Generic.Dictionary<string, object> dict)
        {
            // The key is set first so the saved-data reads below use it.
            _key = dataKey;
            if (dict == null)
            {
                LoadFromSavedData(dataKey);
                return;
            }
            dict.TryGetInt(IdKey, out _Id);
            dict.TryGetInt(PriceKey, out _Price);
            LoadFromSavedData(dataKey);
        }
        public override void LoadFromSavedData(string dataKey)
        {
            _key = dataKey;
            // The current value is the fallback, so a price of 500 from the dictionary with
            // nothing saved stays 500.
            _Id = GDEDataManager.GetInt(_key + "_" + IdKey, _Id);
            _Price = GDEDataManager.GetInt(_key + "_" + PriceKey, _Price);
        }
    }
}
