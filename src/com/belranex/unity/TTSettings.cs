using UnityEngine;

namespace com.belranex.unity
{
    /// <summary>
    /// The channel plug-ins' keys, kept as an asset under Resources.
    /// </summary>
    public class TTSettings : ScriptableObject
    {
        public string MMAppID;
        public string MMAppKey;
    }
}
