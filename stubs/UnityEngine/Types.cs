// Stand-in for Unity: vectors, maths, random numbers, logging, the data folder and the gyro.
using System;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public Vector2 normalized
        {
            get
            {
                float length = (float)Math.Sqrt(x * x + y * y);
                return length > 1e-5f ? new Vector2(x / length, y / length) : new Vector2(0, 0);
            }
        }

        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static class Mathf
    {
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        /// <summary>
        /// The same seed gives System.Random's sequence, not the numbers Unity's generator gives
        /// for that seed.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>
        /// Never exactly 1, while Unity's Random.value can return 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, else one in the user's local data folder.</summary>
        public static string persistentDataPath => Directory.CreateDirectory(
            Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Blackjack")).FullName;
    }

    /// <summary>The phone's gyro: userAcceleration is what the host last set.</summary>
    public class Gyroscope
    {
        public bool enabled;
        public Vector3 userAcceleration;
    }

    public static class Input
    {
        public static Gyroscope gyro { get; } = new Gyroscope();
    }
}
