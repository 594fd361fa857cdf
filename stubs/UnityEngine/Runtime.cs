// Stand-in for the Unity engine: Time, Input, Screen, Application, Resources and Debug, set by the host (Host.cs).
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Host.FrameTime;
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static bool down;
        internal static bool up;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get; internal set; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        internal static void Reset()
        {
            down = up = false;
            mousePosition = Vector3.zero;
            touchCount = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static string persistentDataPath { get; internal set; } = Environment.CurrentDirectory;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(int index) { Host.LoadLater(index, false); }

        /// <summary>Loads at the end of the next frame.</summary>
        public static AsyncOperation LoadLevelAsync(int index)
        {
            Host.LoadLater(index, true);
            return new AsyncOperation();
        }

        /// <summary>No browser here: the address is printed.</summary>
        public static void OpenURL(string url) { Host.Output.WriteLine("OpenURL " + url); }
    }

    public static class Resources
    {
        /// <summary>Art and sound are left out: a blank asset named by its path.</summary>
        public static T Load<T>(string path) where T : Object, new() { return new T { name = path }; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Output.WriteLine(message); }
    }
}
