// Stand-in for the Unity engine (input, application, screen, saved preferences, scene loading):
// not Unity itself, only the members that the game's scripts and the example host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { W, S, A, D, UpArrow, DownArrow, LeftArrow, RightArrow, Space, LeftShift, LeftControl, LeftAlt, Escape }

    public enum RuntimePlatform { LinuxPlayer, Android }

    /// <summary>Reads a state that the host sets; Down and Up hold for the one frame after the change.</summary>
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 acceleration { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static string[] joysticks = new string[0];

        public static void Set(string name, bool down)
        {
            if (down) held.Add(name); else held.Remove(name);
        }

        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void EndFrame() => before = new HashSet<string>(held);

        internal static void Reset()
        {
            held.Clear();
            before.Clear();
            axes.Clear();
            acceleration = default;
            mouseScrollDelta = default;
            joysticks = new string[0];
        }

        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static bool GetKeyUp(KeyCode key) => GetButtonUp(key.ToString());
        /// <summary>
        /// A name the host never set reads as not held here; Unity throws an ArgumentException for
        /// a button name that is missing from the input settings.
        /// </summary>
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => held.Contains(name) && !before.Contains(name);
        public static bool GetButtonUp(string name) => !held.Contains(name) && before.Contains(name);
        public static string[] GetJoystickNames() => joysticks;

        // As the engine's default axes, Vertical and Horizontal also follow the arrow and WASD keys.
        public static float GetAxis(string name)
        {
            // The stub jumps straight to -1, 0 or 1 from the keys, where Unity's GetAxis eases
            // toward them over several frames and throws for an axis that is not set up.
            if (axes.TryGetValue(name, out var v) && v != 0)
                return v;
            bool Any(params KeyCode[] keys) => keys.Any(GetKey);
            if (name == "Vertical")
                return (Any(KeyCode.W, KeyCode.UpArrow) ? 1 : 0) - (Any(KeyCode.S, KeyCode.DownArrow) ? 1 : 0);
            if (name == "Horizontal")
                return (Any(KeyCode.D, KeyCode.RightArrow) ? 1 : 0) - (Any(KeyCode.A, KeyCode.LeftArrow) ? 1 : 0);
            return 0;
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int loadedLevel => Engine.scene;
        public static string loadedLevelName => Engine.SceneNames.ElementAtOrDefault(Engine.scene);
        public static void LoadLevel(int index) => Engine.nextScene = index;
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static void Quit() => Engine.quit = true;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 800 by 600 in this stub, where Unity reports the real window size.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    /// <summary>Kept in memory for the whole run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.RequestLoad(name);
    }
}
