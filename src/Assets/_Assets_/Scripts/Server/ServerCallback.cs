using UnityEngine;

namespace Assets._Assets_.Scripts.Server
{
    /// <summary>
    /// Gets a finished server request, failed or not.
    /// </summary>
    public delegate void ServerCallback(WWW www);
}
