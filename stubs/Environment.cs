// Stand-in for Unity's player environment: Time, Input (set by the host), KeyCode, Screen, Application,
// QualitySettings, PlayerPrefs (kept in memory), Debug (standard output) and SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static double frameTime, fixedStepTime;
        static bool inFixedStep;

        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Outside a fixed step this gives the unscaled frame delta, because this stub has no time
        /// scale; Unity multiplies deltaTime by Time.timeScale.
        /// </summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : unscaledDeltaTime;
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>Inside a fixed step this is the fixed step's time, as in Unity.</summary>
        public static float time => (float)(inFixedStep ? fixedStepTime : frameTime);

        internal static void BeginFrame(float delta)
        {
            unscaledDeltaTime = delta;
            frameTime += delta;
        }

        internal static bool NextFixedStep()
        {
            if (fixedStepTime + fixedDeltaTime > frameTime + 1e-6) return false;
            fixedStepTime += fixedDeltaTime;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedStep() => inFixedStep = false;

        internal static void Reset()
        {
            frameTime = fixedStepTime = 0;
            unscaledDeltaTime = 0;
            inFixedStep = false;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        internal static readonly List<int> pendingPress = new List<int>(), pendingRelease = new List<int>();
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        static readonly HashSet<int> held = new HashSet<int>(), down = new HashSet<int>(), up = new HashSet<int>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Vector3 lastPosition, movement;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => held.Contains(button);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetMouseButtonUp(int button) => up.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>"Mouse X" and "Mouse Y": the pointer's movement this frame in pixels, times Unity's default sensitivity 0.1.</summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? movement.x * 0.1f : axisName == "Mouse Y" ? movement.y * 0.1f : 0f;

        internal static void BeginFrame()
        {
            movement = mousePosition - lastPosition;
            lastPosition = mousePosition;
            foreach (var b in pendingPress) { down.Add(b); held.Add(b); }
            foreach (var b in pendingRelease) { up.Add(b); held.Remove(b); }
            keysDown.UnionWith(pendingKeys);
            pendingPress.Clear(); pendingRelease.Clear(); pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear(); keysDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear(); pendingPress.Clear(); pendingRelease.Clear(); pendingKeys.Clear();
            mousePosition = lastPosition = movement = Vector3.zero;
        }
    }

    public enum FullScreenMode
    {
        FullScreenWindow = 1,
        Windowed = 3,
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static FullScreenMode fullScreenMode { get; set; }
        public static int sleepTimeout { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }

        internal static void Reset()
        {
            // The screen starts at a fixed 1080 by 1920 windowed size, and only SetResolution
            // changes it; Unity reports the size of the real display or window.
            SetResolution(1080, 1920, FullScreenMode.Windowed);
            sleepTimeout = 0;
            autorotateToLandscapeLeft = autorotateToLandscapeRight = false;
        }

        static Screen() => Reset();
    }

    public static class Application
    {
        /// <summary>
        /// This is fixed at true here; Unity gives false for code that runs in the editor outside
        /// play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Ends the host's loop.</summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scene loads at the end of this frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestSceneLoad(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.ActiveScene };
    }
}
