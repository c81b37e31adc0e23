// Stand-in for the Unity engine: just what the game scripts call, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public static float InverseLerp(float a, float b, float value)
        {
            return a == b ? 0f : Math.Clamp((value - a) / (b - a), 0f, 1f);
        }
    }

    public static class Random
    {
        private static readonly System.Random rnd = new System.Random();

        /// <summary>max is exclusive.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : rnd.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)rnd.NextDouble() * (max - min);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain writable fields with a fixed starting size, while Unity's are read-only properties
        /// that give the actual screen.
        /// </summary>
        public static int width = 854;
        public static int height = 480;
    }

    public static class GUI
    {
        /// <summary>The labels drawn in the last OnGUI pass, for a host to read.</summary>
        public static readonly List<string> Labels = new List<string>();

        public static void Label(Rect position, string text)
        {
            Labels.Add(text);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR " + message);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }

        public bool LoadImage(byte[] data)
        {
            // Accepts any non-empty array without decoding it, while Unity returns false for data
            // that is not a valid PNG or JPG image.
            return data != null && data.Length > 0;
        }
    }

    public class Material : Object
    {
        public Texture2D mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Does nothing, while Unity plays the named clip.
        /// </summary>
        public void Play(string animation)
        {
        }
    }
}
