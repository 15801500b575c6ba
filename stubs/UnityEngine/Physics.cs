// Stand-in for the Unity engine's physics, kept plain: every collider is a box (a BoxCollider's
// centre and size; MeshCollider and WheelCollider use their transform's box), Physics.Raycast hits
// the nearest enabled non-trigger collider in the layer mask, a non-kinematic Rigidbody gets
// gravity and its forces each fixed step, moves by its velocity and is pushed up out of static
// boxes it sinks into, and trigger overlaps send OnTriggerEnter/OnTriggerExit to both objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "terrain" };
        public static int NameToLayer(string name) => Array.IndexOf(names, name);
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// The collider's own transform is given here, while Unity gives the transform of the hit
        /// collider's Rigidbody when it has one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public Vector3 size => extents * 2;
        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        public bool Contains(Vector3 p) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        [NoClone] bool enabledValue = true;
        public bool enabled { get => enabledValue; set => enabledValue = value; }
        internal override bool IsEnabled => enabledValue;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        protected virtual Vector3 LocalCenter => Vector3.zero;
        protected virtual Vector3 LocalSize => Vector3.one;
        // The world box that holds the rotated, scaled local box.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 s = Vector3.Scale(LocalSize, t.lossyScale) / 2;
                Quaternion r = t.rotation;
                Vector3 e = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = r * new Vector3(i == 0 ? s.x : 0, i == 1 ? s.y : 0, i == 2 ? s.z : 0);
                    e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
                }
                return new Bounds(t.TransformPoint(LocalCenter), e * 2);
            }
        }
        internal bool Active => !destroyed && enabledValue && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize => size;
    }
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        protected override Vector3 LocalCenter => center;
        protected override Vector3 LocalSize => Vector3.one * radius * 2;
    }
    public class MeshCollider : Collider { }

    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float suspensionDistance = 0.1f;
        public bool isGrounded
        {
            get
            {
                Vector3 p = transform.position;
                return Physics.Raycast(p, Vector3.down, out RaycastHit hit, radius + suspensionDistance + 0.05f) && hit.collider.attachedRigidbody != attachedRigidbody;
            }
        }
        /// <summary>
        /// Only the collider's transform is returned, unlike Unity, which gives the wheel's pose
        /// with suspension travel and spin applied.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1, drag;
        public bool useGravity = true, isKinematic;
        [NoClone] Vector3 accumulated;
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: accumulated += force / mass; break;
                case ForceMode.Acceleration: accumulated += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        internal void Integrate(float dt, IEnumerable<Collider> statics)
        {
            if (isKinematic) { accumulated = Vector3.zero; return; }
            if (useGravity) velocity += Physics.gravity * dt;
            velocity += accumulated * dt;
            accumulated = Vector3.zero;
            if (drag > 0) velocity *= Math.Max(0, 1 - drag * dt);
            transform.position += velocity * dt;
            // Pushed up out of the static boxes it sinks into; a landing stops the fall.
            var own = GetComponentsInChildren<Collider>().Where(c => c.Active && !c.isTrigger && !(c is WheelCollider)).ToList();
            foreach (var mine in own)
                foreach (var other in statics)
                {
                    Bounds a = mine.bounds, b = other.bounds;
                    if (!a.Intersects(b)) continue;
                    float up = b.max.y - a.min.y;
                    if (up <= 0 || up > a.size.y + 0.5f) continue;
                    transform.position += new Vector3(0, up, 0);
                    if (velocity.y < 0) velocity.y = 0;
                }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Loop.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Active).ToList();
        // Wheel colliders only cast their suspension ray: no contacts and no trigger events.
        static List<Collider> Solids() => Colliders().Where(c => !(c is WheelCollider)).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) => Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            Vector3 d = direction.normalized;
            foreach (var c in Solids())
            {
                // As in Unity, a ray that starts inside a collider does not hit it.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || c.bounds.Contains(origin)) continue;
                if (Slab(origin, d, c.bounds, out float dist, out Vector3 normal) && dist <= best)
                {
                    best = dist; found = true;
                    hit = new RaycastHit { point = origin + d * dist, normal = normal, distance = dist, collider = c };
                }
            }
            return found;
        }

        // Ray against a box: the distance to the entry face and that face's normal.
        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float dist, out Vector3 normal)
        {
            float tmin = 0, tmax = float.MaxValue;
            normal = Vector3.up; dist = 0;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float sign = -1;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1; }
                if (t1 > tmin) { tmin = t1; normal = Vector3.zero; normal[i] = sign; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }

        internal static void Step(float dt)
        {
            var all = Solids();
            var statics = all.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (var rb in Loop.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
                if (!rb.destroyed) rb.Integrate(dt, statics);
            var boxes = all.ToDictionary(c => c, c => c.bounds);
            var bodies = all.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in all.Where(c => bodies[c] != null))
                foreach (var b in all)
                {
                    if (a == b || !(a.isTrigger || b.isTrigger) || bodies[a] == bodies[b]) continue;
                    if (bodies[b] != null && a.GetInstanceID() > b.GetInstanceID()) continue;
                    if (boxes[a].Intersects(boxes[b])) now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Send(pair, "OnTriggerEnter");
            // As in Unity, a collider switched off or destroyed leaves without OnTriggerExit.
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Active && p.Item2.Active).ToList()) Send(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            if (pair.a.destroyed || pair.b.destroyed) return;
            SendTo(pair.a, pair.b, message);
            SendTo(pair.b, pair.a, message);
        }
        static void SendTo(Collider self, Collider other, string message)
        {
            // Messages go to the collider's object and to the object of its Rigidbody.
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            // Only enabled behaviours receive trigger messages here, while Unity also sends them
            // to disabled MonoBehaviours.
            foreach (var go in targets)
                foreach (var mb in go.GetComponents<MonoBehaviour>())
                    if (mb.enabled) Loop.CallMethod(mb, message, other, true);
        }
    }
}
