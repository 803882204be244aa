// Stand-in for the Unity engine: time, input, randomness, logging, assets, preferences, pictures
// and downloads, as far as the game's scripts use them. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public static class Time
    {
        internal static float time;

        // Each frame is 1/60 s of game time.
        public static float deltaTime
        {
            get { return timeScale / 60f; }
        }

        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static bool pressed;
        internal static bool released;

        public static bool GetMouseButtonDown(int button)
        {
            // Buttons other than 0 never report a press here, unlike Unity.
            return button == 0 && pressed;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && released;
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max itself is never returned, whereas Unity's float
            // Range can return max.
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Resources
    {
        // What the host registered; a sprite that nobody registered is a blank placeholder.
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!assets.ContainsKey(path) && systemTypeInstance == typeof(Sprite))
            {
                assets[path] = new Sprite { name = path };
            }
            assets.TryGetValue(path, out Object asset);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this run, unlike Unity, which saves them to disk.
        /// </summary>
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "kira")).FullName; }
        }

        public static void Quit()
        {
            UnityHost.HasQuit = true;
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Ignores rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture.name };
        }
    }

    // Holds the picture's bytes; its size is read from a PNG header.
    public class Texture2D : Object
    {
        private readonly byte[] bytes;

        internal Texture2D(string name, byte[] bytes)
        {
            this.name = name;
            this.bytes = bytes;
            if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
        }

        public int width { get; private set; }

        public int height { get; private set; }

        /// <summary>
        /// Both encoders return the stored bytes as they are, unlike Unity, which encodes the
        /// pixels in the named format.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            return bytes;
        }

        public byte[] EncodeToJPG()
        {
            return bytes;
        }
    }

    // Fetches an http or file:// address before the constructor returns.
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();

        public WWW(string url)
        {
            Uri uri = new Uri(url);
            byte[] bytes = new byte[0];
            try
            {
                bytes = uri.IsFile ? File.ReadAllBytes(uri.LocalPath) : client.GetByteArrayAsync(uri).Result;
            }
            catch (Exception e)
            {
                Debug.Log(url + ": " + e.Message);
            }
            texture = new Texture2D(Path.GetFileName(uri.LocalPath), bytes);
            isDone = true;
        }

        public bool isDone { get; private set; }

        public Texture2D texture { get; private set; }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            // Only stores the value; no state machine or animation runs, unlike Unity.
            parameters[name] = value;
        }
    }
}
