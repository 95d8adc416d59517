// Stand-in for the Unity engine: time, screen, input, application, player prefs, audio and text assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message?.ToString());
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        /// <summary>
        /// Fixed at false here, while Unity gives true when the game runs inside its editor.
        /// </summary>
        public static bool isEditor => false;

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    /// <summary>Keys kept in a file in the data folder; Save writes it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
                return values;
            }
        }

        internal static void Unload()
        {
            values = null;
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static string GetString(string key) => Values.TryGetValue(key, out string v) ? v : string.Empty;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable on one machine.</summary>
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(
                System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).ToLowerInvariant();
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at one sixtieth of a second here, while Unity measures the time the last frame
        /// took.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Space, Return, Escape
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>Holds what the host set for this frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition => Engine.mousePosition;
        public static int touchCount => Math.Max(Engine.frameTouches.Length, Engine.heldTouches);

        public static Touch GetTouch(int index) =>
            index < Engine.frameTouches.Length ? Engine.frameTouches[index] : new Touch { position = Engine.mousePosition };

        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);

        public static float GetAxis(string axisName)
        {
            // Only the Horizontal axis is read, straight from the arrow keys as -1, 0 or 1, and
            // any other name gives 0; Unity reads its configured axes and smooths the keyboard
            // values.
            if (axisName != "Horizontal") return 0;
            return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
        }

        public static bool GetMouseButton(int button) => button == 0 && Engine.mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && Engine.mouseUp;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>The sound device's stand-in prints what it plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            if (clip != null) Engine.Print("audio: " + clip.name);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class GUI
    {
        public static Color color;

        /// <summary>
        /// An empty body here, while Unity draws the label.
        /// </summary>
        public static void Label(Rect position, string text) { }
    }
}
