// Stand-in for Unity: Time, Input, KeyCode, Debug, PlayerPrefs, Camera, TextMesh and NavMesh. Not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime => 0.02f;
        /// <summary>At 0 time stops.</summary>
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { A, D, E, R, S, W, Space, Tab, Mouse0, Mouse1 }

    /// <summary>Keys held by the host; Vertical is W/S, Horizontal D/A and Jump Space.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && down.Contains(KeyCode.Space);
        public static bool GetButtonUp(string buttonName) => buttonName == "Jump" && up.Contains(KeyCode.Space);

        public static float GetAxis(string axisName) => axisName switch
        {
            "Vertical" => Held(KeyCode.W) - Held(KeyCode.S),
            "Horizontal" => Held(KeyCode.D) - Held(KeyCode.A),
            _ => throw new ArgumentException("Input Axis " + axisName + " is not set up"),
        };

        static float Held(KeyCode key) => held.Contains(key) ? 1 : 0;
    }

    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    /// <summary>Kept in PlayerPrefs.txt beside the program, so that they last between runs.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> All => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => All.TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value) { All[key] = value; Save(); }
        public static void DeleteAll() { All.Clear(); Save(); }
        static void Save() => File.WriteAllLines(file, All.Select(p => p.Key + "=" + p.Value));
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera of the scene.</summary>
        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.enabled);
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color;
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public void ClearCorners() => corners = new Vector3[0];
    }

    /// <summary>No mesh is baked: every path is the straight line.</summary>
    public static class NavMesh
    {
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}
