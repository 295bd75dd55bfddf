// Stand-in for the Unity engine's static services: Time, Debug, PlayerPrefs (in memory),
// Application (a desktop player with no scenes to load), Screen, SystemInfo, Input, Resources
// (there are no assets: a prefab is a blank placeholder) and Physics (there are no colliders).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    // Game time, advanced by EngineLoop.Step. The real-time clock follows the same frames, so a
    // fast-running loop sees the time it simulates.
    public static class Time
    {
        internal static double now;
        private static float _deltaTime;

        public static float time { get { return (float)now; } }

        public static float deltaTime { get { return _deltaTime; } }

        public static float realtimeSinceStartup { get { return (float)now; } }

        internal static void Advance(float delta)
        {
            _deltaTime = delta;
            now += delta;
        }

        internal static void Reset()
        {
            now = 0;
            _deltaTime = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is string s ? s : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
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
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        public static bool isEditor { get { return false; } }

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        // There are no scenes: at the end of the frame every root object not kept by
        // DontDestroyOnLoad is destroyed and the level's name becomes the loaded one.
        public static void LoadLevel(string name)
        {
            EngineLoop.pendingLevel = name;
        }

        // Calls into a hosting web page; a desktop player has none.
        public static void ExternalCall(string functionName, params object[] args)
        {
        }

        public static void Quit()
        {
            foreach (Object script in Object.FindObjectsOfType(typeof(MonoBehaviour)))
                ((MonoBehaviour)script).Message("OnApplicationQuit");
            EngineLoop.QuitRequested = true;
        }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        public static int width { get { return 1024; } }

        public static int height { get { return 768; } }

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static bool autorotateToLandscapeLeft { get; set; }

        public static bool autorotateToLandscapeRight { get; set; }

        public static bool autorotateToPortrait { get; set; }

        public static bool autorotateToPortraitUpsideDown { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }

        public static string graphicsDeviceName { get { return "Null Device"; } }

        public static int graphicsDeviceID { get { return 0; } }

        public static string graphicsDeviceVendor { get { return "Unknown"; } }

        public static int graphicsDeviceVendorID { get { return 0; } }

        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }

        public static int graphicsMemorySize { get { return 0; } }

        public static int graphicsPixelFillrate { get { return -1; } }

        public static int graphicsShaderLevel { get { return 0; } }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return null;
        }

        // A prefab asked for by path is a blank one (there is no art): an empty object named as
        // the path's last part, kept out of the scene until it is instantiated.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance != typeof(Transform) && systemTypeInstance != typeof(GameObject)) return null;
            GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            EngineLoop.RemoveRef(EngineLoop.objects, prefab);
            return systemTypeInstance == typeof(Transform) ? prefab.transform : (Object)prefab;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return new RaycastHit[0];
        }
    }
}
