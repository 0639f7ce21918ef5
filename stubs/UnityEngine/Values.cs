// Stand-in for Unity's engine API (Unity is not on these machines and is not rebuilt): vectors,
// Random and PlayerPrefs, which keeps its values in a small file so they outlast a run.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up => new Vector2(0f, 1f);

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can return 1.0.
        /// </summary>
        public static float value => (float)source.NextDouble();

        public static int Range(int min, int max)
        {
            return source.Next(min, max);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>Where the values are kept; tests point it elsewhere.</summary>
        public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RunnerGame", "PlayerPrefs.txt");

        public static string GetString(string key, string defaultValue)
        {
            var line = File.Exists(FilePath) ? File.ReadLines(FilePath).FirstOrDefault(l => l.StartsWith(key + "\t")) : null;
            return line == null ? defaultValue : line.Substring(key.Length + 1);
        }

        public static void SetString(string key, string value)
        {
            var others = File.Exists(FilePath) ? File.ReadLines(FilePath).Where(l => !l.StartsWith(key + "\t")).ToList() : new System.Collections.Generic.List<string>();
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // The file is written on every call; Unity keeps changes in memory and writes them on
            // quit or on PlayerPrefs.Save.
            File.WriteAllLines(FilePath, others.Append(key + "\t" + value));
        }

        public static float GetFloat(string key)
        {
            return float.Parse(GetString(key, "0"), CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        }
    }
}
