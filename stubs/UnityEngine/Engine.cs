// Stand-in for the Unity engine (not the engine): the loop that the engine would run. Scene
// builders are registered by name; frames run at a fixed step; typed commands feed the input and
// print what is on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly float FrameTime = 0.02f;
        public static readonly HashSet<string> InstalledPackages = new HashSet<string>();
        public static TextWriter Out = Console.Out;
        public static string Scene { get; private set; }

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<string> guiLabels = new List<string>();
        internal static string pendingScene;
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly List<Component> PendingWake = new List<Component>();
        private static readonly List<KeyValuePair<float, Action>> Timers = new List<KeyValuePair<float, Action>>();
        private static int _building;

        /// <summary>
        /// Calls back on a later frame; the plug-in stand-ins use it for what ends in the background.
        /// </summary>
        internal static void After(float seconds, Action action) => Timers.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));

        public static void Print(string text) => Out.WriteLine(text);

        public static void RegisterScene(string name, Action builder) => Scenes[name] = builder;

        /// <summary>
        /// A template that never runs; Object.Instantiate copies it into the scene.
        /// </summary>
        public static GameObject Prefab(string name, params Type[] types)
        {
            GameObject go = new GameObject(name, types);
            go.isPrefab = true;
            return go;
        }

        public static void LoadScene(string name)
        {
            pendingScene = name;
            EndFrame();
        }

        /// <summary>
        /// Ends every object, kept ones too, so that a test starts from nothing.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots()) DestroyNow(go);
            all.Clear();
            destroyQueue.Clear();
            Timers.Clear();
            GoogleMobileAds.Api.RewardBasedVideoAd.instance = null;
            GoogleMobileAds.Api.RewardBasedVideoAd.SkipVideos = false;
            pendingScene = null;
            Input.down = Input.held = Input.up = false;
            GUILayout.pressed = GUILayout.typed = null;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in all.ToArray())
                if (go.IsLive) yield return go;
        }

        internal static T FindLive<T>() where T : Component
        {
            foreach (GameObject go in LiveObjects())
            {
                T c = go.GetComponent<T>();
                if (c != null && go.activeInHierarchy) return c;
            }
            return null;
        }

        private static List<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in LiveObjects())
                if (go.transform.parent == null) roots.Add(go);
            return roots;
        }

        private static void Tree(GameObject go, List<MonoBehaviour> list, bool activeOnly)
        {
            if (activeOnly && !go.activeSelf) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            foreach (Transform child in go.transform) Tree(child.gameObject, list, activeOnly);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in Roots()) Tree(go, list, true);
            return list;
        }

        // Life

        internal static void WakeLater(Component c)
        {
            // While _building is above zero, that is, during a scene builder or Copy, Awake and
            // OnEnable wait in PendingWake until the builder returns. So an object instantiated
            // inside a builder is not awake when that call returns. Unity calls Awake on an active
            // instantiated object before Instantiate returns.
            if (_building > 0) PendingWake.Add(c);
            else WakeComponent(c);
        }

        private static void WakeComponent(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed && !mb.awoken && mb.gameObject.IsLive && mb.gameObject.activeInHierarchy)
            {
                mb.awoken = true;
                mb.Send("Awake");
                if (mb.isEnabled && !mb.destroyed) mb.Send("OnEnable");
            }
        }

        internal static void Wake(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            Tree(go, list, true);
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.awoken) WakeComponent(mb);
                else if (mb.isEnabled) mb.Send("OnEnable");
            }
        }

        internal static void Disable(GameObject go)
        {
            var list = new List<MonoBehaviour>();
            Tree(go, list, false);
            foreach (MonoBehaviour mb in list)
                if (mb.awoken && mb.isEnabled) mb.Send("OnDisable");
        }

        private static void WakePending()
        {
            while (PendingWake.Count > 0)
            {
                Component c = PendingWake[0];
                PendingWake.RemoveAt(0);
                WakeComponent(c);
            }
        }

        private static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var list = new List<MonoBehaviour>();
                Tree(go, list, false);
                bool active = go.activeInHierarchy;
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.awoken && mb.isEnabled && active) mb.Send("OnDisable");
                    if (mb.awoken) mb.Send("OnDestroy");
                }
                go.transform.SetParent(null);
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isEnabled && c.gameObject.activeInHierarchy) mb.Send("OnDisable");
                    mb.Send("OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            all.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform) MarkDestroyed(child.gameObject);
        }

        private static void EndFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in Roots())
                    if (!go.keep) DestroyNow(go);
                Scene = name;
                _building++;
                Scenes[name]();
                _building--;
                all.RemoveAll(go => go.transform.root.gameObject.isPrefab);
                WakePending();
                EndFrame();
            }
        }

        // Instantiate

        internal static GameObject Copy(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            _building++;
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            root.transform.SetParent(parent);
            _building--;
            var list = new List<MonoBehaviour>();
            Tree(root, list, true);
            foreach (MonoBehaviour mb in list) WakeLater(mb);
            return root;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            // Only the active flag, local position and scale are copied, plus the RectTransform
            // anchored position and anchors. Every other transform value keeps the new object's
            // default, whereas Unity's Instantiate copies the whole transform.
            go.active = source.active;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rect && go.transform is RectTransform to)
            {
                to.anchoredPosition = rect.anchoredPosition;
                to.anchorMin = rect.anchorMin;
                to.anchorMax = rect.anchorMax;
            }
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    // Fields holding anything other than Objects, Object arrays or UnityEvents are
                    // assigned by reference. So a cloned List or int array is the same instance as
                    // the source's, whereas Unity's Instantiate serializes such fields into new
                    // copies.
                    f.SetValue(target, Map(f.GetValue(source), map));
                }
            }
        }

        private static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped))
                return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is UnityEvent e)
            {
                UnityEvent copy = (UnityEvent)Activator.CreateInstance(e.GetType());
                foreach (UnityAction call in e.calls)
                    copy.calls.Add(call.Target is Object target && map.TryGetValue(target, out Object m)
                        ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), m, call.Method) : call);
                return copy;
            }
            return value;
        }

        // Frames

        internal static bool Advance(Coroutine c)
        {
            if (!c.routine.MoveNext()) return false;
            // Any yielded value other than WaitForSeconds, null and nested coroutines included,
            // resumes on the next frame. In Unity, yielding a Coroutine waits until that coroutine
            // finishes.
            c.wakeTime = Time.time + (c.routine.Current is WaitForSeconds w ? w.seconds : FrameTime * 0.5f);
            return true;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Wait(float seconds) => Step(Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-3)));

        /// <summary>
        /// Each frame advances Time.time by exactly FrameTime and sends only Start, Update, due
        /// Invokes, coroutines and OnGUI. Unlike Unity, time here does not follow the clock, and
        /// FixedUpdate and LateUpdate are never sent.
        /// </summary>
        private static void Frame()
        {
            Time.time += FrameTime;
            List<MonoBehaviour> list = Behaviours();
            foreach (MonoBehaviour mb in list)
                if (Running(mb) && !mb.started) { mb.started = true; mb.Send("Start"); }
            foreach (MonoBehaviour mb in list)
                if (Running(mb) && mb.started) mb.Send("Update");
            foreach (MonoBehaviour mb in list)
            {
                if (!Running(mb)) continue;
                foreach (var invoke in mb.invokes.ToArray())
                {
                    if (invoke.Key > Time.time + 1e-4f || mb.destroyed) continue;
                    mb.invokes.Remove(invoke);
                    mb.Send(invoke.Value);
                }
                foreach (Coroutine c in mb.coroutines.ToArray())
                    if (c.wakeTime <= Time.time + 1e-4f && !mb.destroyed && !Advance(c)) mb.coroutines.Remove(c);
            }
            foreach (var timer in Timers.ToArray())
                if (timer.Key <= Time.time + 1e-4f && Timers.Remove(timer)) timer.Value();
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is Animator a) a.Tick();
                        if (c is ParticleSystem ps && ps.startTime < 0) ps.startTime = Time.time;
                        else if (c is ParticleSystem p && Time.time - p.startTime >= p.duration) Object.Destroy(go);
                    }
            guiLabels.Clear();
            // OnGUI is sent once per frame here, after the frame's other work, whereas Unity sends
            // it several times per frame, once for each GUI event such as layout and repaint.
            foreach (MonoBehaviour mb in Behaviours())
                if (Running(mb) && mb.started) mb.Send("OnGUI");
            GUILayout.pressed = null;
            Input.down = Input.up = false;
            EndFrame();
        }

        private static bool Running(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.isEnabled && mb.gameObject.activeInHierarchy;

        // Input

        private static void Press(float x, float y, bool down)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.down = down;
            Input.up = !down;
            Input.held = down;
            Frame();
        }

        public static void Tap(float x, float y)
        {
            Press(x, y, true);
            Press(x, y, false);
        }

        public static void Click(string name)
        {
            GameObject target = null;
            foreach (GameObject go in LiveObjects())
                if (go.name == name && go.activeInHierarchy) target = go;
            if (target == null) { Print("no " + name + " on screen"); return; }
            // A later sibling of the object or of one of its parents is drawn above it.
            for (Transform t = target.transform; t.parent != null; t = t.parent)
                for (int i = t.parent.children.IndexOf(t) + 1; i < t.parent.children.Count; i++)
                    if (Covers(t.parent.children[i]))
                    {
                        Print(name + " is covered");
                        return;
                    }
            for (Transform t = target.transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (c is ICanvasRaycastFilter filter && !filter.IsRaycastLocationValid(Vector2.zero, Camera.main))
                    {
                        Print(name + " does not take input now");
                        return;
                    }
            var data = new PointerEventData();
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Frame();
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            Frame();
        }

        // An active Image stretched over its parent, such as a popup's backdrop, takes the clicks
        // under it.
        private static bool Covers(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return false;
            Image image = t.gameObject.GetComponent<Image>();
            if (image != null && image.isEnabled && t is RectTransform r
                && r.anchorMin.x == 0 && r.anchorMin.y == 0 && r.anchorMax.x == 1 && r.anchorMax.y == 1)
                return true;
            foreach (Transform child in t.children)
                if (Covers(child)) return true;
            return false;
        }

        private static void Send<T>(GameObject target, Action<T> send)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (Component c in t.gameObject.components)
                    if (c is T h && (!(c is Behaviour b) || b.isEnabled)) handlers.Add(h);
                foreach (T h in handlers) send(h);
                if (handlers.Count > 0) return;
            }
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in LiveObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) mb.Send(message, args);
        }

        // Commands

        /// <summary>
        /// Runs one typed command; false after quit.
        /// </summary>
        public static bool Run(string line)
        {
            string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            string arg = parts.Length > 1 ? parts[1] : "";
            string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float F(int i) => i < xy.Length && float.TryParse(xy[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float f)
                ? f : throw new ArgumentException(parts[0] + " takes numbers: " + line);
            try
            {
                return Command(parts[0], arg, F, line);
            }
            catch (ArgumentException e)
            {
                Print(e.Message);
                return true;
            }
        }

        private static bool Command(string name, string arg, Func<int, float> F, string line)
        {
            switch (name)
            {
                case "wait": Wait(F(0)); break;
                case "tap": Tap(F(0), F(1)); break;
                case "press": Press(F(0), F(1), true); break;
                case "release": Press(F(0), F(1), false); break;
                case "click": Click(arg); break;
                case "gui":
                    GUILayout.pressed = arg;
                    Frame();
                    if (!guiLabels.Contains(arg)) Print("no " + arg + " button on screen");
                    break;
                case "type": GUILayout.typed = arg; Frame(); break;
                case "pause": Broadcast("OnApplicationPause", true); EndFrame(); break;
                case "resume": Broadcast("OnApplicationPause", false); EndFrame(); break;
                case "show": Print(Show()); break;
                case "quit": Broadcast("OnApplicationQuit"); return false;
                default: Print("unknown command: " + line); break;
            }
            return true;
        }

        public static void RunAll(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
                if (!Run(line)) return;
            Broadcast("OnApplicationQuit");
        }

        // Show

        public static string Show()
        {
            var text = new StringBuilder();
            text.AppendFormat(CultureInfo.InvariantCulture, "-- {0} at {1:0.00} s", Scene, Time.time).AppendLine();
            foreach (GameObject go in Roots()) Show(go, 0, text);
            foreach (string label in guiLabels) text.AppendLine("[" + label + "]");
            return text.ToString().TrimEnd();
        }

        // An object with one shown child that takes one line is written on that line.
        private static bool Show(GameObject go, int depth, StringBuilder text)
        {
            if (!go.activeInHierarchy) return false;
            var line = new StringBuilder();
            foreach (Component c in go.components) Describe(c, line);
            Camera camera = Camera.main;
            if (line.Length > 0 && !(go.transform is RectTransform) && camera != null
                && (go.GetComponent<SpriteRenderer>() != null || go.GetComponent<TextMesh>() != null || go.GetComponent<MeshFilter>() != null))
            {
                Vector3 p = camera.WorldToScreenPoint(go.transform.position);
                line.Insert(0, string.Format(" at {0} {1}", Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y)));
            }
            var children = new StringBuilder();
            int shown = 0;
            foreach (Transform child in go.transform)
                if (Show(child.gameObject, depth + 1, children)) shown++;
            if (line.Length == 0 && shown == 0) return false;
            string below = children.ToString();
            text.Append(' ', depth * 2).Append(go.name).Append(line);
            if (shown == 1 && below.IndexOf('\n') == below.Length - 1)
                text.Append(" / ").Append(below.TrimStart(' '));
            else
                text.AppendLine().Append(below);
            return true;
        }

        private static void Describe(Component c, StringBuilder line)
        {
            string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
            switch (c)
            {
                case SpriteRenderer r when r.sprite != null: line.Append(" sprite ").Append(r.sprite.name); break;
                case TextMesh t: line.Append(" \"").Append(t.text).Append('"'); break;
                case Text t: line.Append(" \"").Append(t.text).Append('"'); break;
                case Button _: line.Append(" [button]"); break;
                case ParticleSystem _: line.Append(" particles"); break;
                case Animator a when a.runtimeAnimatorController != null:
                    line.Append(" ").Append(a.runtimeAnimatorController.name).Append(':').Append(a.GetCurrentAnimatorStateInfo(0).state);
                    break;
                case MeshFilter m when m.mesh != null && m.mesh.vertices.Length > 0:
                    for (int v = 0; v + 3 < m.mesh.vertices.Length; v += 4)
                    {
                        // The quad's lowest-left and highest-right corners, whatever the vertex order.
                        var quad = m.mesh.vertices.Skip(v).Take(4).ToArray();
                        Vector2 lb = new Vector2(quad.Min(q => q.x), quad.Min(q => q.y));
                        Vector2 rt = new Vector2(quad.Max(q => q.x), quad.Max(q => q.y));
                        line.Append(" quad(").Append(F(lb.x)).Append(',').Append(F(lb.y)).Append(")-(")
                            .Append(F(rt.x)).Append(',').Append(F(rt.y)).Append(')');
                    }
                    break;
            }
        }
    }
}
