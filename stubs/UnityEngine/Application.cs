// Stand-in for the Unity engine: Application (scene loads as empty scenes, Quit, language, data path).
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        internal static string s_loadedLevelName = string.Empty;
        internal static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin");

        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine runs it; Unity reports the platform
        /// that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        /// <summary>
        /// A folder under the system temp path here; Unity gives a per-application folder that
        /// depends on the platform.
        /// </summary>
        public static string persistentDataPath { get { return s_persistentDataPath; } }

        public static void Quit()
        {
            if (FrameDriver.QuitRequested) return;
            FrameDriver.QuitRequested = true;
            Engine.BroadcastAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }


        [Obsolete("use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { Engine.RequestLoad(name, false, false); }
        [Obsolete("use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, false, true); }
        [Obsolete("use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.RequestLoad(name, true, true); }
    }
}
