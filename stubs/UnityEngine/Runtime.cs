// Stand-in for the Unity engine: time, input, screen, application, log, player prefs, layers,
// resources and scene loading. The few setters that Unity lacks are marked as the host's.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static int frameCount { get { return Engine.frame; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.pointer; } }
        /// <summary>
        /// This stub knows only button 0, so any other button reads as not pressed; Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Engine.pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.pressedDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.releasedUp; }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub has a fixed 960 by 540 screen; Unity reports the real window size.
        /// </summary>
        public static int width { get { return 960; } }
        public static int height { get { return 540; } }
    }

    public enum RuntimePlatform { LinuxPlayer, OSXEditor, WindowsEditor, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>The host sets these; in Unity they come from the device.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-data");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void Log(string message, string trace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            if (type == LogType.Exception) Console.WriteLine(trace);
            if (logMessageReceived != null) logMessageReceived(message, trace, type);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(Convert.ToString(message), "", LogType.Log); }
        public static void LogWarning(object message) { Application.Log(Convert.ToString(message), "", LogType.Warning); }
        public static void LogError(object message) { Application.Log(Convert.ToString(message), "", LogType.Error); }
        public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
    }

    /// <summary>Kept in a file under persistentDataPath, so that values last from run to run.</summary>
    public static class PlayerPrefs
    {
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (!System.IO.File.Exists(File)) return values;
            foreach (string line in System.IO.File.ReadAllLines(File))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return values;
        }

        /// <summary>
        /// This stub reads the whole file again on every get and rewrites it on every set. Unity
        /// keeps the values in memory and writes them on Save or on quit.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Read().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "=" + pair.Value);
            System.IO.File.WriteAllLines(File, lines);
        }
    }

    public struct LayerMask
    {
        /// <summary>Unity's built-in layers, and the project's user layer "Capture".</summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Capture" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public class AsyncOperation : CustomYieldInstruction
    {
        /// <summary>
        /// This operation is done at once, so a coroutine that yields it goes on in the same frame;
        /// Unity's operations can take several frames.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

        /// <summary>The host's: puts an asset where Resources.Load finds it. A GameObject becomes a prefab,
        /// out of the scene.</summary>
        public static void Register(string path, Object asset)
        {
            List<Object> list;
            if (!assets.TryGetValue(path, out list)) assets[path] = list = new List<Object>();
            list.RemoveAll(a => a.GetType() == asset.GetType());
            list.Add(asset);
            asset.isAsset = true;
            if (asset is GameObject) Engine.MakeAsset((GameObject)asset);
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            List<Object> list;
            if (assets.TryGetValue(path, out list))
            {
                foreach (Object asset in list) if (type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        /// <summary>
        /// This stub frees nothing and only returns an operation that is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>The host's: what builds a scene's objects when it is loaded.</summary>
        public static void AddBuilder(string sceneName, Action build) { builders[sceneName] = build; }

        /// <summary>The scene changes at the end of the frame: the current scene's objects go, kept
        /// ones (DontDestroyOnLoad) stay, and the named scene is built.</summary>
        public static void LoadScene(string sceneName)
        {
            Debug.Log("LoadScene: " + sceneName);
            Engine.LoadScene(sceneName);
        }

        internal static void Build(string sceneName)
        {
            Action build;
            if (builders.TryGetValue(sceneName, out build)) Engine.Guard(build);
            else Debug.Log("Scene " + sceneName + " is not part of this build");
        }
    }
}
