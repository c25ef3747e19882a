using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets from Resources. LoadAsync answers the asset once it is loaded; until then it
/// answers null with the request to wait on, and with no request when the asset does not exist.
/// </summary>
public static class ResourceManager
{
    static readonly Dictionary<string, ResourceRequest> _requests = new Dictionary<string, ResourceRequest>();

    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    public static T LoadAsync<T>(string path, out ResourceRequest request) where T : Object
    {
        string key = path + "|" + typeof(T).FullName;
        if (!_requests.TryGetValue(key, out request))
        {
            request = Resources.LoadAsync<T>(path);
            _requests[key] = request;
            return null;
        }
        if (!request.isDone)
        {
            return null;
        }
        _requests.Remove(key);
        var asset = request.asset as T;
        request = null;
        return asset;
    }
}
