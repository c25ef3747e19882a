// Stand-in for the Unity engine: the frame driver that the host and the tests use to run frames and to reset the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static class FrameDriver
    {
        /// <summary>Seconds of engine time in one frame.</summary>
        public static float DeltaTime = 1f / 30f;

        /// <summary>Raised when a scene has been loaded: its name, and whether it was added.</summary>
        public static event Action<string, bool> SceneLoaded;

        /// <summary>Set by Application.Quit; the host stops running frames then.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Exceptions that scripts threw inside engine callbacks.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Ends the running game (OnDestroy for every object, preferences saved) and starts an empty one.
        /// The preferences are read from dataPath, a new temp folder when null.</summary>
        public static void Reset(string dataPath = null)
        {
            if (Application.s_persistentDataPath != null && Directory.Exists(Application.s_persistentDataPath)) PlayerPrefs.Save();
            Engine.Clear();
            Resources.s_assets.Clear();
            Input.Reset();
            Time.Reset();
            Exceptions.Clear();
            SceneLoaded = null;
            QuitRequested = false;
            Application.s_loadedLevelName = string.Empty;
            Application.systemLanguage = SystemLanguage.English;
            Application.s_persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.s_persistentDataPath);
            PlayerPrefs.Load();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Engine.RunFrame(DeltaTime);
        }

        /// <summary>Steps frames until the condition holds; false when maxFrames pass first. Frames that wait for an
        /// HTTP reply are not counted, up to half a minute.</summary>
        public static bool StepUntil(Func<bool> condition, int maxFrames = 3000)
        {
            var waited = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (WWW.s_pending > 0 && waited.Elapsed.TotalSeconds < 30)
                {
                    Thread.Sleep(2);
                    i--;
                }
                Step();
            }
            return condition();
        }

        public static void SetSystemLanguage(SystemLanguage language) { Application.systemLanguage = language; }

        /// <summary>Presses the key in the next frame and releases it in the frame after.</summary>
        public static void TapKey(KeyCode key) { Input.Tap(key); }

        /// <summary>A prefab: a GameObject outside the scene, whose components wake only in its copies.</summary>
        public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

        /// <summary>Makes Resources.Load(path) return the asset.</summary>
        public static void AddResource(string path, Object asset) { Resources.s_assets[path] = asset; }

        internal static void OnSceneLoaded(string scene, bool additive)
        {
            var handler = SceneLoaded;
            if (handler != null) handler(scene, additive);
        }
    }
}
