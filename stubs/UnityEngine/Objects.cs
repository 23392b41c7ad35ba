// Stand-in for UnityEngine (Unity engine): objects, game objects, components, transforms, behaviours, Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// Base of every engine object. A destroyed object (or a component of a destroyed GameObject) equals null and is false.
    public class Object
    {
        static long nextId;
        internal long id = ++nextId;
        internal bool destroyed;
        string m_name = "";

        public virtual string name { get => m_name; set => m_name = value ?? ""; }
        internal virtual bool IsAlive => !destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.IsAlive;
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || !a.IsAlive, bn = ReferenceEquals(b, null) || !b.IsAlive;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive;
        public override int GetHashCode() => id.GetHashCode();

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);
        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        internal virtual Object CloneAsset()
        {
            // MemberwiseClone shares every reference-typed field (arrays, lists, nested class
            // instances) with the original, whereas Unity's Instantiate of a non-GameObject asset
            // copies its serialized data into new instances.
            var c = (Object)MemberwiseClone();
            c.id = ++nextId; c.destroyed = false; c.name = name + "(Clone)";
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true, prefab, keep;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.RegisterObject(this);
            tr = (Transform)AddRaw(typeof(Transform));
        }

        /// <summary>
        /// Any string is stored here and null becomes "Untagged"; Unity instead throws when the tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value ?? "Untagged"; }
        /// <summary>
        /// No range check here, while Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public Transform transform => tr;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (tr.par == null || tr.par.go.activeInHierarchy);
        internal bool IsPrefab => prefab || (tr.par != null && tr.par.go.IsPrefab);
        internal bool IsLive => IsAlive && !IsPrefab && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            if (was && !value && !IsPrefab) Engine.DisableHierarchy(this);
            activeSelfFlag = value;
            if (!was && activeInHierarchy && !IsPrefab) Engine.AwakeHierarchy(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string className)
        {
            var t = Engine.FindComponentType(className);
            if (t == null) { Debug.Log("AddComponent: can't add component '" + className + "' because it doesn't exist."); return null; }
            return AddComponent(t);
        }
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
                throw new ArgumentException("AddComponent: not a concrete component type: " + componentType);
            if (componentType == typeof(Transform)) return tr;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = AddRaw(componentType);
            if (c is MonoBehaviour) Serializer.FillDefaults(c, 0);
            if (!Engine.Building && Engine.suspendAwake == 0) Engine.TryAwake(c);
            return c;
        }

        internal Component AddRaw(Type t)
        {
            var prev = Engine.constructing;
            Engine.constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { Engine.constructing = prev; }
            c.go = this;
            comps.Add(c);
            Engine.RegisterComponent(c);
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in comps) if (c.GetType().Name == type) return c;
            foreach (var c in comps)
                for (var t = c.GetType().BaseType; t != null; t = t.BaseType) if (t.Name == type) return c;
            return null;
        }
        /// <summary>
        /// Searches inactive objects too, the object itself included, unlike Unity, whose overload
        /// without includeInactive returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            var c = GetComponent<T>();
            if (c != null) return c;
            foreach (var k in tr.kids) { c = k.go.GetComponentInChildren<T>(); if (c != null) return c; }
            return null;
        }

        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Renderer renderer => GetComponent<Renderer>();
        public GUITexture guiTexture => GetComponent<GUITexture>();

        /// <summary>
        /// For this and FindGameObjectsWithTag an undefined tag just gives null or an empty array,
        /// whereas Unity throws when the tag is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var g in Engine.objects) if (g.tag == tag && g.IsLive) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var g in Engine.objects) if (g.tag == tag && g.IsLive) r.Add(g);
            return r.ToArray();
        }
        /// <summary>
        /// Compares the whole string with each object's name, so "a/b" matches only an object
        /// literally named that; Unity's GameObject.Find treats '/' as a path through the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var g in Engine.objects) if (g.name == name && g.IsLive) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        protected Component() { go = Engine.constructing; }

        internal override bool IsAlive => !destroyed && go != null && !go.destroyed;
        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go != null ? go.name : ""; set { if (go != null) go.name = value; } }

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();

        public Animation animation => go.animation;
        public AudioSource audio => go.audio;
        public Renderer renderer => go.renderer;
        public GUITexture guiTexture => go.guiTexture;

        /// Copies this component's state from the original being instantiated (map redirects in-hierarchy references).
        internal virtual void CopyFrom(Component src, Dictionary<Object, Object> map) { }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                // Only disabling sends a message: setting enabled back to true sends no OnEnable
                // here, whereas Unity calls OnEnable on a behaviour re-enabled while its
                // GameObject is active.
                if (!value && this is MonoBehaviour mb && mb.awoken && IsAlive && go.IsLive) Engine.Send(mb, "OnDisable");
            }
        }
        internal bool EnabledRaw { get => m_enabled; set => m_enabled = value; }
        internal override void CopyFrom(Component src, Dictionary<Object, Object> map) { m_enabled = ((Behaviour)src).m_enabled; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal Action[] cached; // Update, LateUpdate, OnGUI delegates (null entry: none)

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            Serializer.CopyFields(src, this, GetType(), map, 0);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Transform parent { get => par; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        public Vector3 position
        {
            get => par == null ? lp : par.TransformPoint(lp);
            set => lp = par == null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => par == null ? lr : par.rotation * lr;
            set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        static float Div(float a, float b) => Math.Abs(b) < 1e-12f ? 0f : a / b;

        void SetParent(Transform p)
        {
            if (p == par) return;
            for (var t = p; t != null; t = t.par) if (t == this) throw new InvalidOperationException("Cannot parent a transform to its own child.");
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            SetParentRaw(p);
            position = pos; rotation = rot;
            var ps = p == null ? Vector3.one : p.lossyScale;
            ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }
        internal void SetParentRaw(Transform p)
        {
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
        }

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        /// Path search "a/b/c" through direct children by name.
        public Transform FindChild(string name) => Find(name);
        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var k in t.kids) if (k.go.name == part) { next = k; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;   // null: next frame; Coroutine: until done
        internal double resumeAt;
        internal bool done;
        internal int lastFrame;
    }

    /// <summary>
    /// The menu path and context-menu name are discarded; in Unity these attributes only shape
    /// editor menus.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

#pragma warning disable SYSLIB0050 // [Serializable]/[NonSerialized] are read as Unity's serialisation markers
    /// Unity's serialisation rules, used by Instantiate (copy) and AddComponent (defaults as scene data would give).
    static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        const int MaxDepth = 7;

        static bool IsPlainSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && IsMarked(t) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System") && !t.IsGenericType;

        static bool IsMarked(Type t) => (t.Attributes & TypeAttributes.Serializable) != 0;
        static bool IsListType(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || IsMarked(t);
            if (t.IsArray || IsListType(t))
            {
                var e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                if (t.IsArray && t.GetArrayRank() != 1) return false;
                return !e.IsArray && !IsListType(e) && IsSerializable(e);
            }
            return IsPlainSerializableClass(t);
        }

        /// Serialized fields of a type: public or [SerializeField], not [NonSerialized], of a serializable type, declared below the engine's MonoBehaviour.
        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && IsSerializable(f.FieldType))
                            list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        static object New(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(type)) f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
        }

        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > MaxDepth) return null;
            if (v is Array a)
            {
                var e = t.GetElementType();
                var na = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), e, map, depth + 1), i);
                return na;
            }
            if (IsListType(t))
            {
                var e = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) nl.Add(CopyValue(item, e, map, depth + 1));
                return nl;
            }
            if (!IsPlainSerializableClass(t)) return v;
            var inst = New(t);
            CopyFields(v, inst, t, map, depth + 1);
            return inst;
        }

        /// Null strings, arrays, lists and serializable class instances become "" / empty / new, as Unity's deserialisation gives.
        internal static void FillDefaults(object obj, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                var t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsListType(t)) v = Activator.CreateInstance(t);
                else if (IsPlainSerializableClass(t)) { v = New(t); FillDefaults(v, depth + 1); }
                if (v != null) f.SetValue(obj, v);
            }
        }
    }

    static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var srcs = new List<GameObject>();
            Collect(srcRoot, srcs);
            var pairs = new List<(Component src, Component dst)>();
            Engine.suspendAwake++;
            try
            {
                foreach (var g in srcs)
                {
                    var c = new GameObject(g == srcRoot ? g.name + "(Clone)" : g.name) { tag = g.tag, layer = g.layer };
                    c.activeSelfFlag = g.activeSelfFlag;
                    map[g] = c; map[g.tr] = c.tr;
                }
                foreach (var g in srcs)
                {
                    var c = (GameObject)map[g];
                    if (g == srcRoot) { c.tr.lp = g.tr.position; c.tr.lr = g.tr.rotation; c.tr.ls = g.tr.ls; }
                    else { c.tr.SetParentRaw((Transform)map[g.tr.par]); c.tr.lp = g.tr.lp; c.tr.lr = g.tr.lr; c.tr.ls = g.tr.ls; }
                    foreach (var comp in g.comps)
                    {
                        if (comp is Transform) continue;
                        var nc = c.AddRaw(comp.GetType());
                        map[comp] = nc;
                        pairs.Add((comp, nc));
                    }
                }
                foreach (var (src, dst) in pairs) dst.CopyFrom(src, map);
                var root = (GameObject)map[srcRoot];
                if (pos.HasValue) root.tr.lp = pos.Value;
                if (rot.HasValue) root.tr.lr = rot.Value;
            }
            finally { Engine.suspendAwake--; }
            if (!Engine.Building && Engine.suspendAwake == 0)
                foreach (var (_, dst) in pairs) Engine.TryAwake(dst);
            return map[original];
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var k in g.tr.kids) Collect(k.go, into);
        }
    }
}
