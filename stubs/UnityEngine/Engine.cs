// Stand-in for UnityEngine (Unity engine): the host-facing Engine (lifecycle, messages, frames, scenes, screen dump) and Time, Application, Input, Screen, Debug, WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        /// Scene builders by name; the host registers them.
        public static Dictionary<string, Action> Scenes { get; } = new Dictionary<string, Action>();
        /// Event log lines (also written to standard error).
        public static List<string> Log { get; } = new List<string>();
        /// Exceptions thrown by scripts (Unity logs them and goes on; so does the engine).
        public static List<Exception> Errors { get; } = new List<Exception>();
        /// True while a scene builder runs: AddComponent/Instantiate defer Awake until the builder is done.
        public static bool Building { get; set; }

        internal static int suspendAwake;
        [ThreadStatic] internal static GameObject constructing;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        internal static string pendingLoad;

        internal static void Write(string line)
        {
            Log.Add(line);
            Console.Error.WriteLine(line);
        }

        // ---------------------------------------------------------------- registration
        internal static void RegisterObject(GameObject g) => objects.Add(g);
        internal static void RegisterComponent(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is Camera cam) cameras.Add(cam);
            else if (c is Collider col) colliders.Add(col);
        }

        static readonly Dictionary<string, System.Type> typeCache = new Dictionary<string, System.Type>();
        internal static System.Type FindComponentType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Engine).Assembly ? 1 : 0);
            foreach (var a in asms)
            {
                System.Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var x in types)
                    if (x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract) return typeCache[name] = x;
            }
            return null;
        }

        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform k in go.transform) Prefab(k.gameObject);
            return go;
        }

        // ---------------------------------------------------------------- messages
        static readonly Dictionary<(System.Type, string), MethodInfo> methodCache = new Dictionary<(System.Type, string), MethodInfo>();
        static readonly string[] cachedNames = { "Update", "LateUpdate", "OnGUI" };
        internal const int MsgUpdate = 0, MsgLateUpdate = 1, MsgOnGUI = 2;

        /// The most-derived method of that name (public or not) up the class chain, stopping at MonoBehaviour.
        internal static MethodInfo FindMessage(System.Type type, string name)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name), out var m)) return m;
                var args = name == "OnTriggerEnter" ? new[] { typeof(Collider) } : System.Type.EmptyTypes;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                    if (m != null) break;
                }
                return methodCache[(type, name)] = m;
            }
        }

        internal static Action Cached(MonoBehaviour mb, int msg)
        {
            if (mb.cached == null)
            {
                mb.cached = new Action[cachedNames.Length];
                for (int i = 0; i < cachedNames.Length; i++)
                {
                    var m = FindMessage(mb.GetType(), cachedNames[i]);
                    if (m != null && m.ReturnType == typeof(void)) mb.cached[i] = (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
                }
            }
            return mb.cached[msg];
        }

        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (Exception e) { Report(mb, name, e); }
        }

        internal static void Report(object who, string what, Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            var at = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim() ?? "";
            Write("Exception in " + who?.GetType().Name + "." + what + ": " + e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " (" + at + ")" : ""));
        }

        internal static void TryAwake(Component c)
        {
            if (c.awoken || !c.IsAlive || c.go.IsPrefab || !c.go.activeInHierarchy) return;
            c.awoken = true;
            // Only Awake is sent when a component wakes. Unity also calls OnEnable right after
            // Awake on an enabled behaviour, and this stub never sends OnEnable.
            if (c is MonoBehaviour mb) Send(mb, "Awake");
        }

        internal static void AwakeHierarchy(GameObject g)
        {
            if (Building || suspendAwake > 0) return;
            foreach (var c in g.comps.ToArray()) TryAwake(c);
            foreach (Transform k in g.transform) if (k.gameObject.activeSelf) AwakeHierarchy(k.gameObject);
        }

        internal static void DisableHierarchy(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.EnabledRaw && mb.IsAlive) Send(mb, "OnDisable");
            foreach (Transform k in g.transform) if (k.gameObject.activeSelf) DisableHierarchy(k.gameObject);
        }

        static bool Ready(MonoBehaviour mb) => mb.started && mb.EnabledRaw && mb.IsAlive && mb.go.IsLive;

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var co = new Coroutine { owner = owner, routine = routine };
            if (!owner.IsAlive || !owner.go.activeInHierarchy)
            {
                Write("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { Report(co.owner, "coroutine", e); co.done = true; return; }
            var y = co.routine.Current;
            co.waitingFor = null;
            if (y is WaitForSeconds w) { co.waitingFor = w; co.resumeAt = Time.timeD + w.seconds; }
            else if (y is Coroutine c) co.waitingFor = c;
            else if (y is IEnumerator nested) co.waitingFor = StartCoroutine(co.owner, nested);
        }

        static void CoroutinePass()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner.IsAlive || !co.owner.go.IsLive) { co.done = true; continue; }
                if (co.lastFrame >= Time.frameCount) continue;
                bool ready = co.waitingFor switch
                {
                    WaitForSeconds _ => Time.timeD >= co.resumeAt - 1e-6,
                    Coroutine c => c.done,
                    _ => true,
                };
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---------------------------------------------------------------- destroy
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!obj) return;
            double at = Time.timeD + Math.Max(0f, delay);
            for (int i = 0; i < pendingDestroy.Count; i++)
                if (ReferenceEquals(pendingDestroy[i].obj, obj))
                {
                    if (at < pendingDestroy[i].at) pendingDestroy[i] = (obj, at);
                    return;
                }
            pendingDestroy.Add((obj, at));
        }

        static void ProcessDestroys()
        {
            for (int round = 0; round < 16; round++)
            {
                var due = pendingDestroy.Where(p => p.at <= Time.timeD + 1e-6).ToList();
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.at <= Time.timeD + 1e-6);
                foreach (var (obj, _) in due) DestroyNow(obj);
            }
            Prune();
        }

        /// <summary>
        /// Destroying sends OnDisable at most. Unity also calls OnDestroy on each destroyed
        /// behaviour, and this stub never sends OnDestroy.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                if (g.IsLive) DisableHierarchy(g);
                g.tr.SetParentRaw(null);
                MarkDestroyed(g);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Write("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb && mb.awoken && mb.EnabledRaw && c.go.IsLive) Send(mb, "OnDisable");
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
            foreach (var k in g.tr.kids) MarkDestroyed(k.go);
        }

        static void Prune()
        {
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => !c.IsAlive);
            behaviours.RemoveAll(c => !c.IsAlive);
            cameras.RemoveAll(c => !c.IsAlive);
            colliders.RemoveAll(c => !c.IsAlive);
            pendingDestroy.RemoveAll(p => !p.obj);
        }

        // ---------------------------------------------------------------- scenes
        /// Immediate load: everything not kept gets OnDisable and is destroyed, the builder runs, then the new objects wake.
        public static void LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not known to the host.");
            pendingLoad = null;
            var old = objects.ToArray();
            foreach (var g in old)
                if (g.IsAlive && !g.IsPrefab && !g.tr.root.go.keep && g.tr.par == null && g.IsLive) DisableHierarchy(g);
            var forget = new HashSet<GameObject>();
            foreach (var g in old)
            {
                if (!g.IsAlive) continue;
                if (g.IsPrefab) forget.Add(g);
                else if (!g.tr.root.go.keep) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            }
            objects.RemoveAll(forget.Contains);
            components.RemoveAll(c => forget.Contains(c.go));
            behaviours.RemoveAll(c => forget.Contains(c.go));
            cameras.RemoveAll(c => forget.Contains(c.go));
            colliders.RemoveAll(c => forget.Contains(c.go));
            Prune();
            coroutines.RemoveAll(c => !c.owner.IsAlive);
            Physics.Prune();
            GUI.OnSceneLoad();
            Application.loadedLevelName = name;
            Write("Loaded scene " + name);
            Building = true;
            try { build(); }
            finally { Building = false; }
            foreach (var c in components.ToArray()) TryAwake(c);
        }

        // ---------------------------------------------------------------- frame
        /// One frame: Start, coroutines, Update, LateUpdate, animation/audio, triggers, OnGUI, destroys, pending scene load.
        public static void Frame()
        {
            Time.frameCount++;
            // Each frame advances a fixed 0.02 s times timeScale, so ten frames at timeScale 1 add
            // 0.2 s. In Unity, deltaTime is the measured duration of the last frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.timeD += Time.deltaTime;
            Input.BeginFrame();

            for (int round = 0; round < 16; round++)
            {
                bool any = false;
                foreach (var mb in behaviours.ToArray())
                    if (!mb.started && mb.awoken && mb.EnabledRaw && mb.IsAlive && mb.go.IsLive)
                    {
                        mb.started = true; any = true;
                        Send(mb, "Start");
                    }
                if (!any) break;
            }
            // Coroutines resume here, before any Update of the frame. In Unity, coroutines waiting
            // on null or WaitForSeconds resume after all Update calls and before LateUpdate.
            CoroutinePass();
            var snap = behaviours.ToArray();
            Run(snap, MsgUpdate, "Update");
            Run(snap, MsgLateUpdate, "LateUpdate");
            foreach (var c in components.ToArray())
                if (c is ITicked t && c.IsAlive && c.go.IsLive) t.Tick(Time.deltaTime, 0.02f);
            Physics.CheckTriggers();
            GUI.Pass(snap);
            ProcessDestroys();
            if (pendingLoad != null)
            {
                var n = pendingLoad;
                pendingLoad = null;
                LoadScene(n);
            }
        }

        static void Run(MonoBehaviour[] snap, int msg, string what)
        {
            foreach (var mb in snap)
            {
                if (!Ready(mb)) continue;
                var a = Cached(mb, msg);
                if (a == null) continue;
                try { a(); } catch (Exception e) { Report(mb, what, e); }
            }
        }

        internal static bool ReadyForGUI(MonoBehaviour mb) => Ready(mb) && Cached(mb, MsgOnGUI) != null;

        // ---------------------------------------------------------------- host input
        public static void MouseMove(float x, float y) => Input.Queue(0, x, y, false);
        public static void MouseButton(bool down) => Input.Queue(1, 0, 0, down);
        public static void Type(string text) => Input.typedPending += text ?? "";
        /// Turns the mouse wheel n steps (positive: down) in the next frame.
        public static void MouseWheel(float n) => Input.wheelPending += n;

        /// OnApplicationQuit on every live behaviour, then "Quit".
        public static void Quit()
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.IsAlive && mb.awoken && mb.go.IsLive) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
            Write("Quit");
        }

        /// Forget everything (objects, prefabs, time, input, GUI, prefs cache, log); the Scenes table is kept.
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); components.Clear(); behaviours.Clear(); cameras.Clear(); colliders.Clear();
            coroutines.Clear(); pendingDestroy.Clear(); pendingLoad = null;
            Building = false; suspendAwake = 0;
            Time.timeD = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.Reset();
            GUI.Reset();
            Physics.Prune();
            Random.Reseed();
            PlayerPrefs.Drop();
            Application.loadedLevelName = ""; Application.targetFrameRate = -1;
            Screen.width = 1024; Screen.height = 768;
            Log.Clear(); Errors.Clear();
        }

        // ---------------------------------------------------------------- screen dump
        internal static string R(float f) => ((int)Math.Round(f, MidpointRounding.AwayFromZero)).ToString(CultureInfo.InvariantCulture);
        internal static string R(Rect r) => "[" + R(r.x) + "," + R(r.y) + "," + R(r.width) + "," + R(r.height) + "]";
        internal static string Q(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";

        /// What the screen shows: scene and time, the last IMGUI pass, GUITextures, GUITexts, TextMeshes, colliders' screen points,
        /// and the enabled renderers (models) the camera sees.
        public static string Dump()
        {
            var sb = new StringBuilder();
            sb.Append("scene ").Append(Application.loadedLevelName).Append(" t=").Append(Time.time.ToString("F2", CultureInfo.InvariantCulture)).Append('\n');
            GUI.DumpTo(sb);
            var live = components.Where(c => c.IsAlive && c.go.IsLive).ToList();
            foreach (var t in live.OfType<GUITexture>().Where(t => t.enabled).OrderBy(t => t.transform.position.z))
                sb.Append("guitexture ").Append(t.name).Append(" tex=").Append(t.texture ? t.texture.name : "(none)").Append(' ').Append(R(t.ScreenRectTopLeft())).Append('\n');
            foreach (var t in live.OfType<GUIText>().Where(t => t.enabled).OrderBy(t => t.transform.position.z))
            {
                var p = t.transform.position;
                sb.Append("guitext ").Append(t.name).Append(' ').Append(Q(t.text)).Append(" [").Append(R(p.x * Screen.width)).Append(',').Append(R(Screen.height - p.y * Screen.height)).Append("]\n");
            }
            foreach (var t in live.OfType<TextMesh>())
            {
                var rend = t.GetComponent<Renderer>();
                if (rend == null || rend.enabled) sb.Append("textmesh ").Append(t.name).Append(' ').Append(Q(t.text)).Append('\n');
            }
            var cam = Camera.main;
            if (cam != null)
                foreach (var c in colliders)
                {
                    if (!c.IsAlive || !c.go.IsLive) continue;
                    var sp = cam.WorldToScreenPoint(c.WorldCenter);
                    if (sp.z <= 0) continue;
                    sb.Append("object ").Append(c.name).Append(" tag=").Append(c.go.tag).Append(" layer=").Append(c.go.layer)
                      .Append(" at ").Append(R(sp.x)).Append(',').Append(R(Screen.height - sp.y)).Append('\n');
                }
            if (cam != null)
                foreach (var r in live.OfType<Renderer>().Where(r => r.enabled))
                {
                    var sp = cam.WorldToScreenPoint(r.transform.position);
                    if (sp.z <= 0 || sp.x < 0 || sp.y < 0 || sp.x > Screen.width || sp.y > Screen.height) continue;
                    sb.Append("model ").Append(r.name).Append(" at ").Append(R(sp.x)).Append(',').Append(R(Screen.height - sp.y)).Append('\n');
                }
            return sb.ToString();
        }
    }

    /// Components that advance with the frame (animation, audio).
    internal interface ITicked { void Tick(float scaledDt, float unscaledDt); }

    public static class Time
    {
        internal static double timeD;
        public static float time => (float)timeD;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are settable here, while Unity's Screen.width and Screen.height are
        /// read-only and follow the real display.
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(message?.ToString() ?? "Null");
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>
        /// Always false in this stub, while Unity gives true when the game runs in a web player.
        /// </summary>
        public static bool isWebPlayer => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => PlayerPrefs.Folder;

        /// Takes effect at the end of the frame.
        public static void LoadLevel(string name)
        {
            if (name != null && Engine.Scenes.ContainsKey(name)) Engine.pendingLoad = name;
            else Engine.Write("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
        }
        public static bool CanStreamedLevelBeLoaded(string levelName) => levelName != null && Engine.Scenes.ContainsKey(levelName);
        public static float GetStreamProgressForLevel(string levelName) => CanStreamedLevelBeLoaded(levelName) ? 1f : 0f;
        /// <summary>
        /// Both calls only write a log line in this stub. Unity, in a web player, passes the script
        /// or function call to the hosting page's JavaScript.
        /// </summary>
        public static void ExternalEval(string script) => Engine.Write("ExternalEval: " + script);
        public static void ExternalCall(string functionName, params object[] args) =>
            Engine.Write("ExternalCall: " + functionName + "(" + string.Join(",", (args ?? new object[0]).Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
    }

    public static class Input
    {
        // Host events: kind 0 = move to (x, y) top-left pixels, 1 = button 0 down/up.
        static readonly Queue<(int kind, float x, float y, bool down)> events = new Queue<(int, float, float, bool)>();
        static float mx, my, lastX, lastY, axisX, axisY;
        static bool held, downEdge, upEdge;
        internal static string typedPending = "", typedThisFrame = "";
        internal static float wheelPending, wheelThisFrame;
        internal const float Sensitivity = 0.1f;

        internal static void Queue(int kind, float x, float y, bool down)
        {
            if (kind == 0 && events.Count == 0) { mx = x; my = y; return; }
            events.Enqueue((kind, x, y, down));
        }

        /// Applies queued moves up to and including one button event, so press and release land in separate frames.
        internal static void BeginFrame()
        {
            downEdge = upEdge = false;
            while (events.Count > 0)
            {
                var e = events.Dequeue();
                if (e.kind == 0) { mx = e.x; my = e.y; continue; }
                if (e.down && !held) { held = true; downEdge = true; }
                else if (!e.down && held) { held = false; upEdge = true; }
                break;
            }
            axisX = (mx - lastX) * Sensitivity;
            axisY = -(my - lastY) * Sensitivity;
            lastX = mx; lastY = my;
            typedThisFrame = typedPending;
            typedPending = "";
            wheelThisFrame = wheelPending;
            wheelPending = 0;
        }

        internal static void Reset()
        {
            events.Clear();
            mx = my = lastX = lastY = axisX = axisY = 0;
            held = downEdge = upEdge = false;
            typedPending = typedThisFrame = "";
            wheelPending = wheelThisFrame = 0;
            multiTouchEnabled = true;
        }

        /// Top-left pixel position of the mouse (IMGUI's convention).
        internal static Vector2 GuiMouse => new Vector2(mx, my);
        internal static bool DownEdge => downEdge;
        internal static bool UpEdge => upEdge;

        public static Vector3 mousePosition => new Vector3(mx, Screen.height - my, 0);
        /// <summary>
        /// Only button 0 is tracked in this stub, so buttons 1 and 2 always read false. Unity
        /// reports each mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && downEdge;
        public static bool GetMouseButtonUp(int button) => button == 0 && upEdge;
        /// <summary>
        /// Only the two mouse axes are known here, and any other name gives 0. Unity reads any axis
        /// set in the Input Manager and throws ArgumentException for a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? axisX : axisName == "Mouse Y" ? axisY : 0f;
        /// <summary>
        /// Always an empty array in this stub, while Unity returns the touches currently on the
        /// screen.
        /// </summary>
        public static Touch[] touches => new Touch[0];
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public sealed class WWW
    {
        const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
        /// Unity's URL escaping: space as '+', unsafe bytes as lowercase %xx of their UTF-8.
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(s))
            {
                if (b == (byte)' ') sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }
    }
}
