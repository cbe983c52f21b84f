// Stand-in for the Unity engine: time, input, screen, application, log, immediate-mode labels and scenes.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeValue;

        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Both steps are fixed at 0.02 and cannot be set, unlike Unity, where fixedDeltaTime is
        /// settable and unscaledDeltaTime follows the real frame time.
        /// </summary>
        public static float unscaledDeltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)timeValue; } }
    }

    public enum KeyCode { None, Escape, Space, Return }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseHeld;

        public static Vector3 mousePosition { get; internal set; }
        public static bool multiTouchEnabled { get; set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// Only button 0 can be held here, so any other button gives false.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

        internal static void EndFrame() { keysDown.Clear(); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, where Unity reports the device's.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout { get; set; }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Application
    {
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static bool isQuitting { get; private set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        // Sends OnApplicationQuit; the device stand-in ends the run after the current command.
        public static void Quit()
        {
            if (isQuitting) return;
            isQuitting = true;
            Engine.SendToAll("OnApplicationQuit", null);
            Console.WriteLine("Application quit");
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // what OnGUI drew this frame; the screen listing shows it
        internal static readonly List<string> labels = new List<string>();

        /// <summary>
        /// Position and style are ignored and only the text is kept.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            labels.Add(text);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<string> names = new List<string>();
        static readonly List<Action> builders = new List<Action>();
        static Scene active;
        static AsyncOperation pending;
        static int pendingIndex;

        // Not Unity's: the host registers a builder per scene, which makes the objects the scene holds.
        public static void RegisterScene(string name, Action build)
        {
            names.Add(name);
            builders.Add(build);
        }

        // Not Unity's: the host loads its first scene at once.
        public static void LoadFirstScene(string name)
        {
            Activate(names.IndexOf(name), true);
        }

        public static Scene GetActiveScene() { return active; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingIndex = names.IndexOf(sceneName);
            // Throws here, unlike Unity, which logs an error and returns null for a scene not in
            // the build.
            if (pendingIndex < 0) throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            pending = new AsyncOperation();
            return pending;
        }

        internal static void ActivatePending()
        {
            if (pending == null || !pending.allowSceneActivation) return;
            AsyncOperation op = pending;
            pending = null;
            Activate(pendingIndex, false);
            op.isDone = true;
        }

        static void Activate(int index, bool first)
        {
            active = new Scene { name = names[index], buildIndex = index };
            Console.WriteLine("Scene: " + active.name);
            Engine.LoadScene(builders[index], first, index);
        }
    }
}
