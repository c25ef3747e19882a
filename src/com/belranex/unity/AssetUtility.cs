using System.IO;
using UnityEngine;

namespace com.belranex.unity
{
    public static class AssetUtility
    {
        /// <summary>
        /// Loads an asset by its project path ("Assets/Resources/Name.asset"); at run time only
        /// assets under Resources can be loaded.
        /// </summary>
        public static T Load<T>(string assetPath) where T : Object
        {
            const string resources = "Assets/Resources/";
            string path = assetPath.StartsWith(resources) ? assetPath.Substring(resources.Length) : assetPath;
            return Resources.Load<T>(Path.ChangeExtension(path, null));
        }
    }
}
