// Stand-in for the Unity engine (not Unity's code): the plain parts that keep what they are given,
// the camera, time, input, logging, PlayerPrefs in a file, Application and GUILayout.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// The value is only stored and nothing is animated, unlike Unity's Animator.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Plays nothing here, while Unity's AudioSource plays the clip.
        /// </summary>
        public void Play() { }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { var g = GameObject.FindGameObjectWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); }
        }
        // one scale for x and y, y up, the camera at the centre of the screen
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // The scale here is a fixed PixelsPerUnit, the same for every camera. In Unity the
            // result depends on the camera's projection and size and on the real screen.
            return new Vector3(Engine.ScreenWidth / 2f + (p.x - c.x) * Engine.PixelsPerUnit,
                               Engine.ScreenHeight / 2f + (p.y - c.y) * Engine.PixelsPerUnit, p.z - c.z);
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float time { get { return Engine.FrameCount * Engine.DeltaTime; } }
    }

    public static class Input
    {
        internal static int clickFrame = -1;
        public static Vector3 mousePosition;
        public static bool GetMouseButtonDown(int button) { return button == 0 && clickFrame == Engine.FrameCount; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    // kept in a file, so that a save outlives the program
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values()
        {
            if (values == null || loadedFrom != Engine.PrefsFile)
            {
                values = new Dictionary<string, string>();
                loadedFrom = Engine.PrefsFile;
                if (File.Exists(loadedFrom))
                    foreach (var line in File.ReadAllLines(loadedFrom))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
            }
            return values;
        }
        static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in values) lines.Add(Escape(kv.Key) + "\t" + Escape(kv.Value));
            File.WriteAllLines(loadedFrom, lines);
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\"); }

        public static int GetInt(string key)
        {
            return Values().TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : 0;
        }
        /// <summary>
        /// Each Set writes the whole file at once. Unity holds changes in memory until
        /// PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values()[key] = value.ToString(); Save(); }
        public static string GetString(string key, string defaultValue)
        {
            return Values().TryGetValue(key, out var v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Values()[key] = value; Save(); }
    }

    public static class Application
    {
        public static string dataPath { get { return Engine.DataPath; } }
        public static void Quit() { Engine.QuitRequested = true; }
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void Label(string text, params GUILayoutOption[] options) { Engine.Gui.Add(text); }
        public static string TextField(string text, params GUILayoutOption[] options)
        {
            int n = ++Engine.GuiFields;
            if (Engine.Typed.TryGetValue(n, out var typed)) { text = typed; Engine.Typed.Remove(n); }
            Engine.Gui.Add("[" + n + "] " + text);
            return text;
        }
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Engine.Gui.Add("(" + text + ")");
            if (Engine.GuiPress != text) return false;
            Engine.GuiPress = null;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // xmlSave names this namespace and uses none of it
    public interface ILocalUser { }
}
