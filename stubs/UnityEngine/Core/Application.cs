// Stand-in for Unity's Application: paths, platform and language of a desktop player, and quitting.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_persistentDataPath;

        /// <summary>Set by Quit(); the runner reads it to stop.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>BRILARIA_DATA_PATH if set, else BrilaRia under the user's local application data (created).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("BRILARIA_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                                Environment.SpecialFolderOption.Create), "BrilaRia");
                    }
                    Directory.CreateDirectory(path);
                    s_persistentDataPath = path;
                }
                return s_persistentDataPath;
            }
        }

        public static string dataPath
        {
            // Unity's desktop player returns its data folder beside the executable; this stub
            // returns the application's base directory itself.
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, '/'); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static RuntimePlatform platform
        {
            get
            {
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
                    : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
                    : RuntimePlatform.LinuxPlayer;
            }
        }

        public static SystemLanguage systemLanguage
        {
            // Always English in this stub, unlike Unity, which reports the operating system's
            // language.
            get { return SystemLanguage.English; }
        }

        public static void Quit()
        {
            // Unity closes the player here; this stub only sets the flag and leaves stopping to
            // the runner.
            QuitRequested = true;
        }

        internal static void Reset()
        {
            QuitRequested = false;
            s_persistentDataPath = null;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
    }
}
