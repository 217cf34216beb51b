// Stand-in for the Unity engine's small value types and helpers that the lobby scripts call
// (Mathf, Debug, Random, Vector3, Texture2D). Not the engine's own code.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        /// <summary>
        /// Halves go to the even neighbour, as the engine rounds.
        /// </summary>
        public static float Round(float f)
        {
            return (float)Math.Round(f);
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
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// From min up to, but not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            this.z = 0;
        }
    }

    public class Texture2D
    {
    }
}
