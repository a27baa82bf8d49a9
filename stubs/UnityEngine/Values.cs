// Stand-in for the Unity engine's value types and static services (UnityEngine): vectors, colours,
// time, screen, input, logging, saved preferences and the application.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>
    /// Only a rotation about z: the game is 2D.
    /// </summary>
    public struct Quaternion
    {
        internal float angle;

        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    public class Sprite : Object
    {
        public Bounds bounds = new Bounds { size = Vector3.one };
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s in this stub, and time is the frame count over 60.
        /// Unity measures the real frame time.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => PlayerLoop.frameCount / 60f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable sizes here. Unity's Screen.width and height are read-only and report the
        /// actual display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host ends when it is.
        /// </summary>
        public static bool hasQuit;

        /// <summary>
        /// Only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Application quit");
            hasQuit = true;
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("Vibrate");
    }

    /// <summary>
    /// Kept in the file at path, one "key=value" a line, so progress outlives the program.
    /// </summary>
    public static class PlayerPrefs
    {
        static string file = "playerprefs.txt";
        static Dictionary<string, int> values;

        /// <summary>
        /// Setting it reads the file again, as a new start of the program does.
        /// </summary>
        public static string path
        {
            get => file;
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, int>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                        values[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
            }
            return values;
        }

        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Rewrites the whole file on every call. Unity keeps changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            var lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
                lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(file, lines);
        }
    }

    public enum TouchPhase { Began, Ended }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// The touches and keys of the current frame, handed in by the host.
    /// </summary>
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly List<KeyCode> keysDown = new List<KeyCode>();

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }
}
