// Stand-in for the Unity engine (not Unity's code): the host. It builds and loads scenes, runs the
// frame loop (Start, FixedUpdate, physics, Update, coroutines, OnGUI, destroys, scene load),
// clones for Instantiate, sends messages by name, draws the screen as text and takes the clicks,
// button presses and typed text that the start hands on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Time moves on by exactly this step each frame, whatever the wall clock shows.
        /// Time.deltaTime therefore never varies and FixedUpdate runs once a frame. In Unity the
        /// frame time varies, and FixedUpdate can run zero or several times in one frame.
        /// </summary>
        public const float DeltaTime = 0.02f;
        // the text screen: one character a half cell (0.28 wide, 0.5 high)
        public const int Columns = 95, Rows = 33;
        public const float CellWidth = 0.28f, CellHeight = 0.5f;
        public const float PixelsPerUnit = 100f;
        public const float ScreenWidth = Columns * CellWidth * PixelsPerUnit, ScreenHeight = Rows * CellHeight * PixelsPerUnit;

        public static int FrameCount;
        public static bool QuitRequested;
        public static string PrefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        public static string DataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> Doomed = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Rigidbody2D> Moves = new List<Rigidbody2D>();
        internal static readonly List<string> Gui = new List<string>();
        internal static readonly Dictionary<int, string> Typed = new Dictionary<int, string>();
        internal static int GuiFields;
        internal static string GuiPress;
        internal static bool Building;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string nextScene;
        static List<string> shownGui = new List<string>();

        // ---- scenes and prefabs ----
        public static void AddScene(string name, Action build) { scenes[name] = build; }

        // replaces the scene at once: the build runs, then every Awake (the editor sets fields before Awake)
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("no scene " + name);
            foreach (var g in Objects.ToArray()) Remove(g);
            routines.Clear(); Doomed.Clear(); Moves.Clear(); touching.Clear(); Typed.Clear();
            GuiPress = null; nextScene = null; shownGui = new List<string>();
            Building = true;
            try { build(); }
            finally { Building = false; }
            foreach (var g in Objects.ToArray()) if (g.transform.parent is null) AwakeTree(g);
        }
        internal static void RequestScene(string name) { nextScene = name; }

        // a prefab: an asset that is never awoken, updated, found or hit
        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name) { asset = true };
            Objects.Remove(g);
            return g;
        }

        // ---- the frame ----
        public static void Step()
        {
            FrameCount++;
            foreach (var b in Behaviours())
                if (b.awoken && !b.started && b.enabled) { b.started = true; Send(b, "Start"); }
            Broadcast("FixedUpdate");
            PhysicsStep();
            Broadcast("Update");
            foreach (var r in routines.ToArray())
            {
                if (r.done || r.lastFrame >= FrameCount) continue;
                // Here a coroutine stops only when its owner is destroyed. In Unity, deactivating
                // the owner's GameObject also stops its coroutines, but here they keep running.
                if (r.owner == null) { r.done = true; continue; }
                if (Time.time + 1e-4f >= r.wakeAt) Advance(r);
            }
            routines.RemoveAll(r => r.done);
            Gui.Clear(); GuiFields = 0;
            // OnGUI runs once a frame here. Unity calls it once for each GUI event, such as layout
            // and repaint, so usually more than once a frame.
            Broadcast("OnGUI");
            shownGui = new List<string>(Gui);
            GuiPress = null;
            foreach (var d in Doomed.ToArray())
                if (d.Value <= Time.time + 1e-4f) { Doomed.Remove(d); Remove(d.Key); }
            if (nextScene != null) LoadScene(nextScene);
        }

        public static bool Pending { get { return routines.Count > 0 || Doomed.Count > 0; } }

        // runs frames until nothing is pending for 10 frames in a row (at most cap frames)
        public static void RunUntilIdle(int cap = 5000)
        {
            for (int idle = 0, n = 0; idle < 10 && n < cap && !QuitRequested; n++)
            {
                Step();
                idle = Pending ? 0 : idle + 1;
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (var g in Objects.ToArray())
                if (g.Live)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour b && !b.destroyed) yield return b;
        }
        static void Broadcast(string message)
        {
            foreach (var b in Behaviours()) if (b.started && b.enabled && b.gameObject.Live) Send(b, message);
        }

        // the method of that name on the most derived class that declares one
        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == name);
            return messages[(type, name)] = found;
        }
        static void Send(MonoBehaviour b, string name, params object[] args)
        {
            var m = Message(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }
        static void Report(Exception e)
        {
            Errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
        }
        internal static void AwakeTree(GameObject g)
        {
            if (Building || g.IsAsset || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b && !b.destroyed) Awake(b);
            foreach (var child in g.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        // ---- coroutines: run at once to the first yield ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Coroutine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
            return r;
        }
        static void Advance(Coroutine r)
        {
            r.lastFrame = FrameCount;
            try
            {
                if (!r.body.MoveNext()) { r.done = true; return; }
            }
            catch (Exception e) { r.done = true; Report(e); return; }
            r.wakeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        // ---- lifetime ----
        static void Remove(Object o)
        {
            if (o is null || o.destroyed) return;
            // Destroying here sends no OnDisable or OnDestroy message, which Unity calls on the
            // behaviours that are destroyed.
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) Remove(child.gameObject);
                foreach (var c in g.components) c.destroyed = true;
                g.transform.parent = null;
                Objects.Remove(g);
            }
            else if (o is Component c && !(c is Transform)) c.gameObject.components.Remove(c);
            o.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            var root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(root, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.transform.rotation = rotation;
            copy.transform.position = position;
            AwakeTree(copy);
            return map[original];
        }
        static GameObject CloneTree(GameObject from, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, while Unity's Instantiate adds "(Clone)" to the
            // name of the copied root.
            var to = new GameObject(from.name) { tag = from.tag, layer = from.layer };
            if (!from.activeSelf) to.SetActive(false);
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.position = from.transform.position;
            to.transform.rotation = from.transform.rotation;
            foreach (var c in from.components)
            {
                if (c is Transform) continue;
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.go = to;
                to.components.Add(made);
                map[c] = made;
            }
            foreach (var child in from.transform.children)
                CloneTree(child.gameObject, map).transform.parent = to.transform;
            return to;
        }
        // public and [SerializeField] fields; arrays and lists anew; references inside the original remapped
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }
        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) n.Add(CopyValue(e, map));
                return n;
            }
            // Any other value is shared with the original, including an instance of a plain
            // serializable class. Unity gives the copy its own instance of such a nested class.
            return v;
        }

        // ---- physics ----
        internal static IEnumerable<Collider2D> Colliders()
        {
            foreach (var g in Objects)
                foreach (var c in g.components)
                    if (c is Collider2D col && col.InWorld) yield return col;
        }
        static void PhysicsStep()
        {
            foreach (var rb in Moves.ToArray())
            {
                rb.moving = false;
                if (!rb.destroyed) rb.position = rb.target;
            }
            Moves.Clear();
            var all = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Pairs need only one trigger here, with no Rigidbody2D, which Unity requires
                    // on one of them for trigger messages. Only enter messages are sent: there are
                    // no OnTriggerStay2D, OnTriggerExit2D or collision messages, and nothing is
                    // pushed apart.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (((Vector2)a.transform.position - (Vector2)b.transform.position).sqrMagnitude >= (a.Radius + b.Radius) * (a.Radius + b.Radius)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) enters.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in enters)
            {
                TriggerEnter(a, b);
                TriggerEnter(b, a);
            }
        }
        static void TriggerEnter(Collider2D self, Collider2D other)
        {
            if (!self.InWorld || !other.InWorld) return;
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) Send(b, "OnTriggerEnter2D", other);
        }

        // ---- what the console hands on ----
        // a left click on screen cell (column, row), as the rulers show
        public static void Click(int column, int row)
        {
            Input.mousePosition = new Vector3(ScreenWidth / 2f + (column - Columns / 2) * CellWidth * PixelsPerUnit,
                                              ScreenHeight / 2f - (row - Rows / 2) * CellHeight * PixelsPerUnit, 0f);
            Input.clickFrame = FrameCount + 1;
        }
        // a uGUI button by its object's name, else an OnGUI button by its caption
        public static bool Press(string name)
        {
            foreach (var g in Objects.ToArray())
            {
                var button = g.Live ? g.GetComponent<Button>() : null;
                if (button != null && g.name == name && button.enabled) { button.onClick.Invoke(); return true; }
            }
            if (!shownGui.Contains("(" + name + ")")) return false;
            GuiPress = name;
            return true;
        }
        // text into the n-th OnGUI text field (from 1)
        public static void Type(int n, string text) { Typed[n] = text; }

        // ---- the screen as text ----
        public static string Render()
        {
            var sb = new StringBuilder();
            var cam = Camera.main;
            if (cam != null)
            {
                var grid = new char[Rows, Columns];
                var order = new int[Rows, Columns];
                for (int r = 0; r < Rows; r++) for (int c = 0; c < Columns; c++) { grid[r, c] = ' '; order[r, c] = int.MinValue; }
                Vector3 centre = cam.transform.position;
                foreach (var g in Objects)
                {
                    if (!g.Live) continue;
                    var sr = g.GetComponent<SpriteRenderer>();
                    if (sr == null || !sr.enabled || sr.sprite == null || sr.sprite.name.Length == 0) continue;
                    int col = Columns / 2 + (int)Math.Round((g.transform.position.x - centre.x) / CellWidth);
                    int row = Rows / 2 + (int)Math.Round(-(g.transform.position.y - centre.y) / CellHeight);
                    if (col < 0 || col >= Columns || row < 0 || row >= Rows || sr.sortingOrder < order[row, col]) continue;
                    char ch = sr.sprite.name[0];
                    grid[row, col] = sr.color.a < 1f ? char.ToLowerInvariant(ch) : ch;   // a faded sprite in small letters
                    order[row, col] = sr.sortingOrder;
                }
                sb.Append("   ");
                for (int c = 0; c < Columns; c++) sb.Append(c % 10 == 0 ? (char)('0' + c / 10) : ' ');
                sb.Append("\n   ");
                for (int c = 0; c < Columns; c++) sb.Append((char)('0' + c % 10));
                sb.Append('\n');
                for (int r = 0; r < Rows; r++)
                {
                    var line = new StringBuilder(r.ToString().PadLeft(2)).Append(' ');
                    for (int c = 0; c < Columns; c++) line.Append(grid[r, c]);
                    sb.Append(line.ToString().TrimEnd()).Append('\n');
                }
            }
            var ui = new List<string>();
            foreach (var g in Objects)
            {
                if (!g.Live) continue;
                foreach (var c in g.components)
                {
                    if (c is Text t && t.enabled) ui.Add(g.name + ": " + t.text);
                    else if (c is Image i && i.enabled) ui.Add(g.name + ": " + (i.sprite == null ? "none" : i.sprite.name));
                    else if (c is Button b && b.enabled) ui.Add("[" + g.name + "]");
                }
            }
            var lineOut = new StringBuilder();
            foreach (var item in ui)
            {
                if (lineOut.Length > 0 && lineOut.Length + item.Length > Columns) { sb.Append(lineOut).Append('\n'); lineOut.Clear(); }
                if (lineOut.Length > 0) lineOut.Append("  ");
                lineOut.Append(item);
            }
            if (lineOut.Length > 0) sb.Append(lineOut).Append('\n');
            foreach (var item in shownGui) sb.Append(item).Append('\n');
            return sb.ToString();
        }
    }
}
