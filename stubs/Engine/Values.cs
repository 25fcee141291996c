// Stand-in for the Unity engine's value types and static helpers that the game's scripts use.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);

        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
        {
            return vector.sqrMagnitude > maxLength * maxLength ? vector * (maxLength / vector.magnitude) : vector;
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) => current + ClampMagnitude(target - current, maxDistanceDelta);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => ((Vector2)this).ToString();
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct LayerMask
    {
        public int value;
    }

    public enum KeyCode { A, D, S, W }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android, LinuxPlayer }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        // Unity's order of tests: with min above max the result is max.
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so each start draws the same sequence until InitState is called; Unity
        /// seeds its generator differently at each start.
        /// </summary>
        static System.Random generator = new System.Random(1);
        public static void InitState(int seed) => generator = new System.Random(seed);
        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float time => (float)Engine.time;
        /// <summary>
        /// Always the fixed step times timeScale here, whereas Unity reports the measured length of
        /// the last frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime * timeScale;
        public static float realtimeSinceStartup => (float)Engine.unscaledTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages are collected in Engine.log, which the tests read, instead of going to Unity's
        /// console.
        /// </summary>
        public static void Log(object message) => Engine.log.Add(message?.ToString() ?? "Null");
        public static void LogException(Exception exception) => Log(exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim());
    }
}
