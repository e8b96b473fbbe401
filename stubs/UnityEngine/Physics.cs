// Stand-in for Unity's physics (Rigidbody, colliders, joints, Collision, Physics.Raycast) and
// LayerMask. Bodies move by their velocities each fixed step without gravity or contact response;
// colliders overlap by their world bounds, sending trigger and collision messages as Unity does;
// layer names come from ProjectSettings/TagManager.asset beside the running program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Physics.Step first integrates every live Rigidbody. It then tests each pair of enabled
    /// colliders once and compares the touching pairs with those of the previous step to choose the
    /// messages. Raycast tests the same world bounds the pair check uses.
    /// </summary>
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        const float angularDrag = 0.05f, maxAngularVelocity = 7f;
        Vector3 addedVelocity, addedAngularVelocity;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { addedVelocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode) { addedAngularVelocity += Change(torque, mode); }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: return v * dt / mass;
                case ForceMode.Acceleration: return v * dt;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        internal void Integrate(float dt)
        {
            Vector3 dv = addedVelocity, dw = addedAngularVelocity;
            addedVelocity = addedAngularVelocity = Vector3.zero;
            if (isKinematic)
                return;
            velocity = Freeze(velocity + dv, 2) * Mathf.Clamp01(1f - drag * dt);
            Vector3 w = Freeze(angularVelocity + dw, 16) * Mathf.Clamp01(1f - angularDrag * dt);
            angularVelocity = Vector3.ClampMagnitude(w, maxAngularVelocity);
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }

        // Zeroes the axes frozen by the constraint bits first, first * 2 and first * 4.
        Vector3 Freeze(Vector3 v, int first)
        {
            int c = (int)constraints;
            return new Vector3((c & first) != 0 ? 0f : v.x, (c & first * 2) != 0 ? 0f : v.y, (c & first * 4) != 0 ? 0f : v.z);
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class FixedJoint : Joint { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

        // The world axis-aligned box around a local box turned, scaled and moved by the transform.
        internal Bounds Box(Vector3 center, Vector3 size)
        {
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds WorldBounds() { return Box(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        internal override Bounds WorldBounds()
        {
            if (sharedMesh == null)
                return base.WorldBounds();
            Bounds b = sharedMesh.bounds;
            return Box(b.center, b.size);
        }
    }

    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }
        internal override Bounds WorldBounds()
        {
            if (terrainData == null)
                return base.WorldBounds();
            Vector3 size = terrainData.size;
            return new Bounds(transform.position + size * 0.5f, size);
        }
    }

    public struct ContactPoint
    {
        internal Vector3 p, n;
        internal Collider other;
        public Vector3 point { get { return p; } }
        public Vector3 normal { get { return n; } }
        public Collider otherCollider { get { return other; } }
    }

    public class Collision
    {
        internal Collider other;
        internal Vector3 relative;
        internal ContactPoint[] points;
        public Vector3 relativeVelocity { get { return relative; } }
        public ContactPoint[] contacts { get { return points; } }
        public Collider collider { get { return other; } }
        public Rigidbody rigidbody { get { return other.attachedRigidbody; } }
        public Transform transform { get { return rigidbody != null ? rigidbody.transform : other.transform; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : other.gameObject; } }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get { return hitCollider; } }
        public Transform transform
        {
            get
            {
                if (hitCollider == null)
                    return null;
                Rigidbody body = hitCollider.attachedRigidbody;
                return body != null ? body.transform : hitCollider.transform;
            }
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        // Touching pairs from the last step (the lower instance id first), true for trigger pairs.
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (var go in Engine.AllObjects().ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is T t && !c.destroyed && (!(c is Collider col) || col.enabled))
                            yield return t;
        }

        internal static void Step(float dt)
        {
            foreach (var body in Live<Rigidbody>().ToList())
                body.Integrate(dt);

            var colliders = Live<Collider>().ToList();
            var bounds = colliders.Select(c => c.bounds).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !bounds[i].Intersects(bounds[j]))
                        continue;
                    bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
                    // Collisions need a body that is not kinematic; triggers need any body.
                    if (!trigger && !(ra != null && !ra.isKinematic) && !(rb != null && !rb.isKinematic))
                        continue;
                    var key = colliders[i].GetInstanceID() < colliders[j].GetInstanceID() ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]);
                    now[key] = trigger;
                }

            var before = touching;
            touching = now;
            // Only trigger pairs that stop touching get an exit message; a collision pair that
            // separates sends nothing, where Unity sends OnCollisionExit.
            foreach (var pair in before)
                if (pair.Value && !(now.TryGetValue(pair.Key, out bool t) && t))
                {
                    Send(pair.Key.Item1, "OnTriggerExit", pair.Key.Item2);
                    Send(pair.Key.Item2, "OnTriggerExit", pair.Key.Item1);
                }
            foreach (var pair in now)
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                bool known = before.TryGetValue(pair.Key, out bool wasTrigger) && wasTrigger == pair.Value;
                if (pair.Value)
                {
                    string message = known ? "OnTriggerStay" : "OnTriggerEnter";
                    Send(a, message, b);
                    Send(b, message, a);
                }
                else if (!known)
                {
                    // A collision pair gets only OnCollisionEnter, in its first step; Unity also
                    // sends OnCollisionStay each step while the colliders keep touching.
                    Send(a, "OnCollisionEnter", Hit(a, b));
                    Send(b, "OnCollisionEnter", Hit(b, a));
                }
            }
        }

        static Vector3 VelocityOf(Collider c)
        {
            Rigidbody body = c.attachedRigidbody;
            return body != null ? body.velocity : Vector3.zero;
        }

        // The collision as self sees it: the contact at the middle of the overlap, its normal along
        // the axis of least overlap, pointing from the other collider towards self.
        static Collision Hit(Collider self, Collider other)
        {
            Bounds s = self.bounds, o = other.bounds;
            Vector3 lo = Vector3.Max(s.min, o.min), hi = Vector3.Min(s.max, o.max), depth = hi - lo;
            Vector3 away = s.center - o.center, n;
            if (depth.x <= depth.y && depth.x <= depth.z)
                n = new Vector3(away.x < 0f ? -1f : 1f, 0f, 0f);
            else if (depth.y <= depth.z)
                n = new Vector3(0f, away.y < 0f ? -1f : 1f, 0f);
            else
                n = new Vector3(0f, 0f, away.z < 0f ? -1f : 1f);
            var contact = new ContactPoint { p = (lo + hi) * 0.5f, n = n, other = other };
            return new Collision { other = other, relative = VelocityOf(other) - VelocityOf(self), points = new[] { contact } };
        }

        // Unity sends to the collider's object and to its body's object, disabled behaviours included.
        static void Send(Collider self, string message, object arg)
        {
            GameObject go = self.gameObject;
            Deliver(go, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != go)
                Deliver(body.gameObject, message, arg);
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Engine.Call(c, message, arg, true);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero)
                return false;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Live<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                // The ray is tested against the collider's axis-aligned world bounds, so it can
                // hit the empty corners around a sphere or a turned box; Unity tests the
                // collider's own shape.
                if (Slab(origin, d, c.bounds, out float t, out Vector3 normal) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { hitCollider = c, distance = t, point = origin + d * t, normal = normal };
                }
            }
            return found;
        }

        // The ray's entry into the box; a ray starting inside the box does not hit it, as in Unity.
        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float enter, out Vector3 normal)
        {
            enter = float.NegativeInfinity;
            normal = Vector3.zero;
            float exit = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i];
                if (Mathf.Abs(di) < 1e-8f)
                {
                    if (oi < min[i] || oi > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - oi) / di, t2 = (max[i] - oi) / di;
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                if (t1 > enter)
                {
                    enter = t1;
                    normal = Vector3.zero;
                    normal[i] = di > 0f ? -1f : 1f;
                }
                exit = Mathf.Min(exit, t2);
            }
            return enter >= 0f && enter <= exit;
        }
    }

    public struct LayerMask
    {
        static string[] names;
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(Names(), layerName); }

        // The "layers:" list of TagManager.asset, one "- name" line per layer from 0; unnamed
        // layers are blank. Unity's built-in layers stand when the file is missing.
        static string[] Names()
        {
            if (names != null)
                return names;
            names = new string[32];
            string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
            for (int i = 0; i < 32; i++)
                names[i] = i < builtIn.Length ? builtIn[i] : "";
            string dir = AppContext.BaseDirectory;
            string path = new[] { Path.Combine(dir, "ProjectSettings", "TagManager.asset"), Path.Combine(dir, "TagManager.asset") }.FirstOrDefault(File.Exists);
            if (path == null)
                return names;
            var lines = File.ReadAllLines(path).SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-")).ToArray();
            for (int i = 0; i < lines.Length && i < 32; i++)
                names[i] = lines[i].TrimStart().Substring(1).Trim();
            return names;
        }
    }
}
