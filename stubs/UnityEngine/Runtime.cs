// Stand-in for the game engine's (Unity's) runtime services: Time, Input (fed by the host), Debug, Resources,
// Application (LoadLevel), Screen, Cursor, PlayerPrefs, QualitySettings, Camera, WaitForSeconds and attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Time advances by a fixed 1/60 s per Advance call, unlike Unity, which measures each real
    /// frame. State lives only in memory, so PlayerPrefs never reach disk, and Quit only sets a
    /// flag and logs. Screen.resolutions is a fixed list of three sizes rather than the display's
    /// modes.
    /// </summary>
    public static class Time
    {
        internal const float frameTime = 1 / 60f;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        internal static void Advance()
        {
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }
        internal static void Clear() { timeScale = 1; deltaTime = unscaledDeltaTime = time = 0; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttonsPressed = new HashSet<string>();
        static readonly bool[] mouse = new bool[3], mousePressed = new bool[3];
        public static Vector3 mousePosition;
        static Vector3 lastMouse;

        public static void SetKey(KeyCode k, bool down)
        {
            if (down && held.Add(k)) pressed.Add(k);
            if (!down) held.Remove(k);
        }
        public static void SetAxis(string name, float value)
        {
            if (value != 0 && GetAxis(name) == 0) buttonsPressed.Add(name);
            axes[name] = value;
        }
        public static void SetMouseButton(int i, bool down)
        {
            if (down && !mouse[i]) mousePressed[i] = true;
            mouse[i] = down;
        }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => pressed.Contains(k);
        public static bool anyKeyDown => pressed.Count > 0 || mousePressed.Any(b => b);
        /// <summary>The project's mouse-movement axes, "mouse x" and "mouse y", are the mouse's motion since the last frame at the engine's default sensitivity of 0.1.</summary>
        public static float GetAxis(string name) =>
            name == "mouse x" ? (mousePosition.x - lastMouse.x) * 0.1f : name == "mouse y" ? (mousePosition.y - lastMouse.y) * 0.1f : axes.TryGetValue(name, out float v) ? v : 0;
        public static bool GetButton(string name) => GetAxis(name) != 0;
        public static bool GetButtonDown(string name) => buttonsPressed.Contains(name);
        public static bool GetMouseButton(int i) => mouse[i];
        public static bool GetMouseButtonDown(int i) => mousePressed[i];

        internal static void EndFrame()
        {
            pressed.Clear();
            buttonsPressed.Clear();
            Array.Clear(mousePressed, 0, 3);
            lastMouse = mousePosition;
        }
        internal static void Clear()
        {
            EndFrame();
            held.Clear(); axes.Clear();
            Array.Clear(mouse, 0, 3);
            mousePosition = lastMouse = Vector3.zero;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages are printed to standard output with a "log: " or "error: " prefix rather than
        /// to Unity's console, and DrawLine draws nothing.
        /// </summary>
        public static void Log(object message) { Console.WriteLine("log: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>Host side: takes a built object out of the scene as a prefab, loadable under path when one is given.</summary>
        public static GameObject Register(string path, GameObject prefab)
        {
            Engine.MakeAsset(prefab);
            if (path != null) assets[path] = prefab;
            return prefab;
        }
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
        internal static void Clear() { assets.Clear(); }
    }

    public static class Application
    {
        public static string dataPath = "Assets";
        /// <summary>
        /// This is always false, whereas Unity reports true while running in its editor.
        /// </summary>
        public static bool isEditor => false;
        public static int loadedLevel { get; internal set; }
        public static bool quitRequested;
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        public static void LoadLevel(string name) { Engine.RequestLoad(Engine.SceneIndex(name)); }
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static bool fullScreen = true;
        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 }
        };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Cursor { public static bool visible = true; }

    public static class QualitySettings { public static int antiAliasing; }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int fallback = 0) => prefs.TryGetValue(key, out object v) ? (int)v : fallback;
        public static void SetInt(string key, int value) { prefs[key] = value; }
        internal static void DeleteAll() { prefs.Clear(); }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        /// <summary>
        /// This assumes an orthographic camera with no rotation and adds p.z to the camera's z.
        /// Unity applies the full view projection and takes z as a distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float unit = orthographicSize / (Screen.height / 2f);
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
    }
}
