// Stand-in for UnityEngine (Unity engine): perspective Camera, colliders, Physics.Raycast, trigger overlaps and Gizmos.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// Perspective camera looking along its transform's +Z; full-screen viewport.
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect => (float)Screen.width / Screen.height;

        /// The first live, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.cameras) if (c.IsAlive && c.enabled && c.go.IsLive && c.go.tag == "MainCamera") return c;
                return null;
            }
        }

        float TanHalf => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        /// Pixels (bottom-left origin); z is the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(l.z) < 1e-6f ? (l.z < 0 ? -1e-6f : 1e-6f) : l.z;
            float ny = l.y / (z * TanHalf), nx = l.x / (z * TanHalf * aspect);
            return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, l.z);
        }

        /// Ray from the near plane through a screen pixel (bottom-left origin).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
            var local = new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1);
            var rot = transform.rotation;
            return new Ray(transform.position + rot * (local * nearClipPlane), rot * local);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (Camera)src;
            fieldOfView = s.fieldOfView; nearClipPlane = s.nearClipPlane; farClipPlane = s.farClipPlane;
        }
    }

    /// World-space shape of a collider: an oriented box (axes, half extents) or a sphere, with its AABB.
    internal struct Shape
    {
        public bool sphere;
        public Vector3 c, ax, ay, az, h, min, max;
        public float r;
        public Vector3 Axis(int i) => i == 0 ? ax : i == 1 ? ay : az;
        public float Half(int i) => i == 0 ? h.x : i == 1 ? h.y : h.z;
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        internal virtual Vector3 WorldCenter => transform.position;
        internal virtual Shape GetShape() => default;
        internal virtual bool Hit(Ray ray, out float t) { t = 0; return false; }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            var s = (Collider)src;
            isTrigger = s.isTrigger;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 WorldCenter => transform.TransformPoint(center);

        internal override Shape GetShape()
        {
            var rot = transform.rotation;
            var s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            var sh = new Shape { c = WorldCenter, ax = rot * Vector3.right, ay = rot * Vector3.up, az = rot * Vector3.forward, h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) };
            var e = new Vector3(
                Math.Abs(sh.ax.x) * sh.h.x + Math.Abs(sh.ay.x) * sh.h.y + Math.Abs(sh.az.x) * sh.h.z,
                Math.Abs(sh.ax.y) * sh.h.x + Math.Abs(sh.ay.y) * sh.h.y + Math.Abs(sh.az.y) * sh.h.z,
                Math.Abs(sh.ax.z) * sh.h.x + Math.Abs(sh.ay.z) * sh.h.y + Math.Abs(sh.az.z) * sh.h.z);
            sh.min = sh.c - e; sh.max = sh.c + e;
            return sh;
        }

        /// Slab test in the box's local space (affine, so t is the world distance along the unit direction). No hit from inside.
        internal override bool Hit(Ray ray, out float t)
        {
            t = 0;
            var s = transform.lossyScale;
            if (Math.Abs(s.x) < 1e-9f || Math.Abs(s.y) < 1e-9f || Math.Abs(s.z) < 1e-9f) return false;
            var rot = transform.rotation;
            var inv = Quaternion.Inverse(rot);
            var o = inv * (ray.origin - transform.position);
            var d = inv * ray.direction;
            o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z);
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float a = i == 0 ? Math.Min(lo.x, hi.x) : i == 1 ? Math.Min(lo.y, hi.y) : Math.Min(lo.z, hi.z);
                float b = i == 0 ? Math.Max(lo.x, hi.x) : i == 1 ? Math.Max(lo.y, hi.y) : Math.Max(lo.z, hi.z);
                if (Math.Abs(di) < 1e-12f) { if (oi < a || oi > b) return false; continue; }
                float t1 = (a - oi) / di, t2 = (b - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tmin) { tmin = t1; axis = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0 || axis < 0) return false;
            t = tmin;
            return true;
        }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (BoxCollider)src; center = s.center; size = s.size;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        internal override Shape GetShape()
        {
            var c = WorldCenter; float r = WorldRadius;
            return new Shape { sphere = true, c = c, r = r, min = c - Vector3.one * r, max = c + Vector3.one * r };
        }

        internal override bool Hit(Ray ray, out float t)
        {
            t = 0;
            var c = WorldCenter; float r = WorldRadius;
            var oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r;
            if (cc < 0) return false;
            float disc = b * b - cc;
            if (disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            return t >= 0;
        }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (SphereCollider)src; center = s.center; radius = s.radius;
        }
    }

    public static class Physics
    {
        static HashSet<(long, long)> overlapping = new HashSet<(long, long)>();

        static IEnumerable<Collider> Active() => Engine.colliders.Where(c => c.IsAlive && c.go.IsLive);

        /// Nearest hit among enabled colliders whose layer is in layerMask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (var c in Active())
            {
                if ((layerMask & (1 << c.go.layer)) == 0) continue;
                if (!c.Hit(ray, out var t) || t > distance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t) };
            }
            return best < float.PositiveInfinity;
        }

        internal static void Prune() => overlapping.Clear();

        /// OnTriggerEnter(other) on both sides once when a pair (at least one a trigger) starts overlapping.
        internal static void CheckTriggers()
        {
            var cs = Active().ToArray();
            if (cs.Length < 2 || !cs.Any(c => c.isTrigger)) { overlapping.Clear(); return; }
            var sh = cs.Select(c => c.GetShape()).ToArray();
            var now = new HashSet<(long, long)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < cs.Length; i++)
                for (int j = i + 1; j < cs.Length; j++)
                {
                    // Pairs with a trigger fire without any Rigidbody check, whereas Unity sends
                    // trigger messages only when at least one of the two objects has a Rigidbody.
                    if (!cs[i].isTrigger && !cs[j].isTrigger) continue;
                    if (cs[i].go == cs[j].go) continue;
                    Shape a = sh[i], b = sh[j];
                    if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z) continue;
                    if (!Overlap(a, b)) continue;
                    var key = cs[i].id < cs[j].id ? (cs[i].id, cs[j].id) : (cs[j].id, cs[i].id);
                    now.Add(key);
                    if (!overlapping.Contains(key)) enters.Add((cs[i], cs[j]));
                }
            overlapping = now;
            // Only OnTriggerEnter is sent; a pair that stops overlapping just drops out of the
            // set, with no OnTriggerStay or OnTriggerExit as Unity would send.
            foreach (var (a, b) in enters) { Deliver(a, b); Deliver(b, a); }
        }

        static void Deliver(Collider self, Collider other)
        {
            if (!self.IsAlive || !other.IsAlive) return;
            foreach (var c in self.go.comps.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && mb.IsAlive) Engine.Send(mb, "OnTriggerEnter", other);
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.sphere && b.sphere) return (a.c - b.c).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
            if (a.sphere || b.sphere)
            {
                var s = a.sphere ? a : b; var box = a.sphere ? b : a;
                var d = s.c - box.c; var p = box.c;
                for (int i = 0; i < 3; i++) p += box.Axis(i) * Mathf.Clamp(Vector3.Dot(d, box.Axis(i)), -box.Half(i), box.Half(i));
                return (p - s.c).sqrMagnitude <= s.r * s.r;
            }
            // Separating axis test for two oriented boxes.
            var T = b.c - a.c;
            var axes = new List<Vector3>();
            for (int i = 0; i < 3; i++) { axes.Add(a.Axis(i)); axes.Add(b.Axis(i)); }
            for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) { var x = Vector3.Cross(a.Axis(i), b.Axis(j)); if (x.sqrMagnitude > 1e-8f) axes.Add(x.normalized); }
            foreach (var L in axes)
            {
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++) { ra += a.Half(i) * Math.Abs(Vector3.Dot(a.Axis(i), L)); rb += b.Half(i) * Math.Abs(Vector3.Dot(b.Axis(i), L)); }
                if (Math.Abs(Vector3.Dot(T, L)) > ra + rb) return false;
            }
            return true;
        }
    }

    /// Editor drawing; nothing calls OnDrawGizmos here, so these do nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
