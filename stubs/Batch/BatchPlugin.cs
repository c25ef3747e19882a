// Stand-in for the Batch SDK: the plugin component, started with the app's configuration; it hands on the Unlock module's answers in its Update.
using UnityEngine;

namespace Batch
{
    public class Config
    {
        public string AndroidAPIKey;
    }

    public class BatchPlugin : MonoBehaviour
    {
        public readonly UnlockModule Unlock = new UnlockModule();

        // The app starts with its live key.
        public bool IsRunningInDevMode { get { return false; } }

        public void StartPlugin(Config config)
        {
            Unlock.m_started = config != null;
        }

        void Update()
        {
            Unlock.Deliver();
        }
    }
}
