// Stand-in for UnityEngine (Unity engine): immediate-mode GUI (GUI, GUISkin, GUIStyle), textures and the 2D elements GUITexture/GUIText/TextMesh.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    [Serializable]
    public class GUIStyleState
    {
        [SerializeField] Texture m_Background;
        public Texture background { get => m_Background; set => m_Background = value; }
    }

    [Serializable]
    public class GUIStyle
    {
        [SerializeField] string m_Name = "";
        [SerializeField] GUIStyleState m_Normal = new GUIStyleState();
        [SerializeField] TextAnchor m_Alignment;

        public GUIStyle() { }
        public string name { get => m_Name; set => m_Name = value ?? ""; }
        public GUIStyleState normal { get => m_Normal; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }

        /// A style name where a style is wanted: looked up in the current GUI.skin.
        public static implicit operator GUIStyle(string str) => GUI.skin.GetStyle(str);
    }

    /// Styles by name, created on first ask and then kept (the host may pre-set their backgrounds).
    public sealed class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);
        public GUIStyle GetStyle(string styleName)
        {
            styleName ??= "";
            // An unknown name creates and keeps a new empty style here. Unity's GetStyle looks
            // only among the skin's built-in and custom styles and logs an error for a name it
            // lacks.
            if (!styles.TryGetValue(styleName, out var s)) styles[styleName] = s = new GUIStyle { name = styleName };
            return s;
        }
        public GUIStyle box { get => GetStyle("box"); }
        public GUIStyle label { get => GetStyle("label"); }
        public GUIStyle button { get => GetStyle("button"); }
        public GUIStyle toggle { get => GetStyle("toggle"); }
        public GUIStyle textField { get => GetStyle("textfield"); }
        public GUIStyle window { get => GetStyle("window"); }
    }

    /// IMGUI: one OnGUI pass per frame; controls are keyed by (owner, window, call index) and
    /// react to that frame's mouse event; windows route clicks by last pass's rects and z-order.
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static bool enabled { get; set; } = true;
        public static Color color { get; set; } = Color.white;
        static GUISkin s_Skin, s_Default;
        public static GUISkin skin
        {
            get => s_Skin ? s_Skin : (s_Default ??= new GUISkin { name = "default" });
            set => s_Skin = value;
        }

        const int NoWindow = int.MinValue;
        sealed class Rec { public string kind, text, style; public Rect r; public bool en, on; }
        sealed class Win { public int id; public Rect r; public string text, style; public readonly List<Rec> recs = new List<Rec>(); }

        static readonly List<int> order = new List<int>(); // front first
        static Dictionary<int, Rect> prevRects = new Dictionary<int, Rect>();
        static List<Rec> top = new List<Rec>(), lastTop = new List<Rec>();
        static Dictionary<int, Win> wins = new Dictionary<int, Win>(), lastWins = new Dictionary<int, Win>();
        static (long, int, int)? hot, focus;
        const float WheelStep = 60;

        // current pass
        static bool inPass;
        static int evt; // 0 none, 1 mouse down, 2 mouse up
        static Vector2 mouse;
        static int target = NoWindow;
        static MonoBehaviour owner;
        static int curWindow = NoWindow, counter;
        static Vector2 offset;
        static Rect clip;
        static Stack<(Vector2, Rect)> scrolls = new Stack<(Vector2, Rect)>();
        static string typed = "";
        static float wheel;

        static Rect ScreenRect => new Rect(0, 0, Screen.width, Screen.height);

        internal static void Pass(MonoBehaviour[] snap)
        {
            evt = Input.DownEdge ? 1 : Input.UpEdge ? 2 : 0;
            mouse = Input.GuiMouse;
            typed = Input.typedThisFrame;
            wheel = Input.wheelThisFrame;
            if (evt == 1) hot = null;
            target = NoWindow;
            foreach (var id in order)
                if (prevRects.TryGetValue(id, out var r) && r.Normalized.Contains(mouse)) { target = id; break; }
            top = new List<Rec>();
            wins = new Dictionary<int, Win>();
            inPass = true;
            try
            {
                foreach (var mb in snap)
                {
                    if (!Engine.ReadyForGUI(mb)) continue;
                    owner = mb; curWindow = NoWindow; counter = 0;
                    offset = new Vector2(0, 0); clip = ScreenRect; scrolls.Clear();
                    enabled = true; color = Color.white;
                    try { Engine.Cached(mb, Engine.MsgOnGUI)(); }
                    catch (Exception e) { Engine.Report(mb, "OnGUI", e); }
                }
            }
            finally { inPass = false; owner = null; }
            if (evt == 2) hot = null;
            prevRects = new Dictionary<int, Rect>();
            foreach (var w in wins.Values) prevRects[w.id] = Rect.Intersect(w.r.Normalized, ScreenRect);
            order.RemoveAll(id => !wins.ContainsKey(id));
            lastTop = top; lastWins = wins;
        }

        internal static void OnSceneLoad()
        {
            hot = focus = null;
            order.Clear(); prevRects.Clear();
        }

        internal static void Reset()
        {
            OnSceneLoad();
            top = new List<Rec>(); lastTop = new List<Rec>();
            wins = new Dictionary<int, Win>(); lastWins = new Dictionary<int, Win>();
            s_Skin = null; s_Default = null;
            enabled = true; color = Color.white;
        }

        static Rect Abs(Rect r) => new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
        static (long, int, int) NextKey() => (owner != null ? owner.id : 0, curWindow, counter++);
        static bool Receives(Rect abs) => curWindow == target && clip.Contains(mouse) && abs.Normalized.Contains(mouse);

        static void Record(string kind, string text, string style, Rect abs, bool on = false)
        {
            var vis = Rect.Intersect(abs.Normalized, clip);
            if (vis.width <= 0 || vis.height <= 0) return;
            var rec = new Rec { kind = kind, text = text ?? "", style = style, r = vis, en = enabled, on = on };
            if (curWindow != NoWindow && wins.TryGetValue(curWindow, out var w)) w.recs.Add(rec);
            else top.Add(rec);
        }

        /// Mouse-up inside a control that also took the mouse-down, only while GUI.enabled.
        static bool Clicked(Rect abs, (long, int, int) key)
        {
            if (!enabled) return false;
            if (evt == 1 && hot == null && Receives(abs)) hot = key;
            return evt == 2 && hot == key && Receives(abs);
        }

        static string StyleName(GUIStyle s, string dflt) => s != null ? s.name : dflt;

        public static void Label(Rect position, string text) => Label(position, text, skin.label);
        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (!inPass) return;
            Record("label", text, StyleName(style, "label"), Abs(position));
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            if (!inPass) return false;
            var abs = Abs(position);
            var key = NextKey();
            Record("button", text, StyleName(style, "button"), abs);
            return Clicked(abs, key);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            if (!inPass) return value;
            var abs = Abs(position);
            var key = NextKey();
            if (Clicked(abs, key)) value = !value;
            Record("toggle", text, "toggle", abs, value);
            return value;
        }

        /// Takes keyboard focus on a click; the frame's typed text (Engine.Type) is appended up to maxLength.
        public static string TextField(Rect position, string text, int maxLength)
        {
            text ??= "";
            if (!inPass) return text;
            var abs = Abs(position);
            var key = NextKey();
            if (enabled)
            {
                if (evt == 1 && Receives(abs)) { focus = key; if (hot == null) hot = key; }
                if (focus == key && typed.Length > 0)
                {
                    var sb = new StringBuilder(text);
                    foreach (var ch in typed)
                    {
                        if (ch == '\b') { if (sb.Length > 0) sb.Length--; }
                        else if (ch != '\n' && ch != '\r') sb.Append(ch);
                    }
                    if (maxLength >= 0 && sb.Length > maxLength) sb.Length = maxLength;
                    text = sb.ToString();
                    typed = "";
                }
            }
            Record("textfield", text, "textfield", abs);
            return text;
        }

        public static void DrawTexture(Rect position, Texture image) => DrawTexture(position, image, ScaleMode.StretchToFill, true);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => DrawTexture(position, image, scaleMode, true);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            if (!inPass) return;
            // Nothing is drawn and scaleMode and alphaBlend are ignored. Only the texture name and
            // the clipped rect are recorded, while Unity draws the image scaled as asked.
            Record("texture", image ? image.name : "(none)", null, Abs(position));
        }

        /// Runs the window function at once, in window-local coordinates clipped to the window.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            if (!inPass) return clientRect;
            if (!order.Contains(id)) order.Insert(0, id);
            wins[id] = new Win { id = id, r = clientRect, text = text ?? "", style = StyleName(style, "window") };
            var saved = (curWindow, counter, offset, clip, scrolls, enabled, color);
            curWindow = id; counter = 0;
            offset = new Vector2(clientRect.x, clientRect.y);
            clip = Rect.Intersect(clientRect.Normalized, ScreenRect);
            scrolls = new Stack<(Vector2, Rect)>();
            try { func?.Invoke(id); }
            catch (Exception e) { Engine.Report(owner, "window " + id, e); }
            finally { (curWindow, counter, offset, clip, scrolls, enabled, color) = saved; }
            return clientRect;
        }

        public static void BringWindowToFront(int windowID) { order.Remove(windowID); order.Insert(0, windowID); }
        public static void BringWindowToBack(int windowID) { order.Remove(windowID); order.Add(windowID); }

        /// Content is offset by -scrollPosition (and -viewRect's corner) and clipped to position; the
        /// frame's wheel turn over it scrolls it by WheelStep pixels a step.
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            if (inPass && wheel != 0 && Receives(Abs(position))) { scrollPosition.y += wheel * WheelStep; wheel = 0; }
            scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - position.width));
            scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Math.Max(0, viewRect.height - position.height));
            if (!inPass) return scrollPosition;
            var abs = Abs(position);
            scrolls.Push((offset, clip));
            clip = Rect.Intersect(abs.Normalized, clip);
            offset = new Vector2(abs.x - scrollPosition.x - viewRect.x, abs.y - scrollPosition.y - viewRect.y);
            return scrollPosition;
        }
        public static void EndScrollView()
        {
            if (inPass && scrolls.Count > 0) (offset, clip) = scrolls.Pop();
        }

        internal static void DumpTo(StringBuilder sb)
        {
            foreach (var r in lastTop) Line(sb, r);
            for (int i = order.Count - 1; i >= 0; i--)
            {
                if (!lastWins.TryGetValue(order[i], out var w)) continue;
                sb.Append("window ").Append(w.id).Append(' ').Append(Engine.Q(w.text)).Append(" style=").Append(w.style).Append(' ').Append(Engine.R(w.r)).Append('\n');
                foreach (var r in w.recs) Line(sb, r);
            }
        }

        static void Line(StringBuilder sb, Rec r)
        {
            string en = r.en ? " enabled" : " disabled";
            switch (r.kind)
            {
                case "button": sb.Append("button ").Append(Engine.Q(r.text)).Append(" style=").Append(r.style).Append(' ').Append(Engine.R(r.r)).Append(en); break;
                case "toggle": sb.Append("toggle ").Append(Engine.Q(r.text)).Append(r.on ? " on " : " off ").Append(Engine.R(r.r)).Append(en); break;
                case "textfield": sb.Append("textfield ").Append(Engine.Q(r.text)).Append(' ').Append(Engine.R(r.r)).Append(en); break;
                case "texture": sb.Append("texture ").Append(r.text).Append(' ').Append(Engine.R(r.r)); break;
                default: sb.Append("label ").Append(Engine.Q(r.text)).Append(' ').Append(Engine.R(r.r)); break;
            }
            sb.Append('\n');
        }
    }

    /// 2D screen elements placed at their transform's viewport x, y plus a pixel inset.
    public class GUIElement : Behaviour
    {
        internal virtual Rect ScreenRect => new Rect(0, 0, 0, 0);
        /// Screen point in pixels, bottom-left origin (as Input.mousePosition).
        public bool HitTest(Vector3 screenPosition) => ScreenRect.Contains(screenPosition);
        internal Rect ScreenRectTopLeft() { var r = ScreenRect; return new Rect(r.x, Screen.height - r.y - r.height, r.width, r.height); }
    }

    public sealed class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }
        internal override Rect ScreenRect
        {
            get
            {
                var p = transform.position;
                var i = pixelInset;
                // Only pixelInset gives the size here. Unity also adds the transform's scale times
                // the screen size, so a texture sized by scale alone is empty in this stub.
                return new Rect(p.x * Screen.width + i.x, p.y * Screen.height + i.y, i.width, i.height).Normalized;
            }
        }
        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (GUITexture)src;
            texture = s.texture; color = s.color; pixelInset = s.pixelInset;
        }
    }

    public sealed class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public Material material { get; set; } = new Material { name = "Font Material" };
        internal override Rect ScreenRect
        {
            get
            {
                var p = transform.position;
                // The text's extent is a fixed 8 pixels per character by 16 pixels high. For
                // example, "Score" gives 40 by 16. Unity measures the text with the element's
                // font.
                return new Rect(p.x * Screen.width, p.y * Screen.height - 16, 8 * (text ?? "").Length, 16);
            }
        }
        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (GUIText)src;
            text = s.text;
            material = s.material != null ? new Material(s.material) : null;
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        internal override void CopyFrom(Component src, Dictionary<Object, Object> map) { text = ((TextMesh)src).text; }
    }
}
