// Stand-in for the Unity engine (UnityEngine): physics queries and the plain fixed-step simulation: bodies are
// integrated, then overlap tests of the enabled colliders send the trigger and collision messages.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
        public float separation;
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity, impulse;
        public ContactPoint[] contacts;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
        public Transform transform => gameObject != null ? gameObject.transform : null;
        public ContactPoint GetContact(int index) => contacts[index];
        public int contactCount => contacts.Length;
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        // Space: no global gravity (nothing in the game sets or expects one).
        public static Vector3 gravity = Vector3.zero;
        public static bool queriesHitTriggers = true;

        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
            else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }
        public static bool GetIgnoreCollision(Collider collider1, Collider collider2) => ignored.Contains((collider1, collider2));
        // The layer collision matrix (the project's physics settings): pairs of layers that never touch.
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains((layer1, layer2));

        static List<Collider> Live()
        {
            var l = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) { var c = (Collider)o; if (c.enabled) l.Add(c); }
            return l;
        }
        static bool Wanted(Collider c, int layerMask, QueryTriggerInteraction q)
            => (layerMask & (1 << c.gameObject.layer)) != 0
               && (!c.isTrigger || (q == QueryTriggerInteraction.Collide || q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers));

        // Ray against one collider; a ray that starts inside a collider does not hit it (as in Unity).
        internal static bool RayTest(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Bounds b = c.bounds;
            Vector3 o = ray.origin, d = ray.direction, n;
            float t;
            if (c.IsSphere)
            {
                float r = b.extents.x;
                Vector3 m = o - b.center;
                float bb = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
                if (cc <= 0f) return false;
                float disc = bb * bb - cc;
                if (bb > 0f || disc < 0f) return false;
                t = -bb - (float)Math.Sqrt(disc);
                n = (o + d * t - b.center).normalized;
            }
            else
            {
                // Box and mesh colliders are hit on their world axis-aligned bounds, and mesh
                // triangles are never tested. Unity tests the rotated box or the mesh itself.
                if (b.Contains(o) || !b.IntersectRay(ray, out t)) return false;
                Vector3 p = o + d * t - b.center, e = b.extents;
                float bx = Math.Abs(p.x) / Math.Max(e.x, 1E-6f), by = Math.Abs(p.y) / Math.Max(e.y, 1E-6f), bz = Math.Abs(p.z) / Math.Max(e.z, 1E-6f);
                n = bx >= by && bx >= bz ? new Vector3(Math.Sign(p.x), 0, 0) : by >= bz ? new Vector3(0, Math.Sign(p.y), 0) : new Vector3(0, 0, Math.Sign(p.z));
            }
            if (t > maxDistance) return false;
            hit = new RaycastHit { point = o + d * t, normal = n, distance = t, collider = c };
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var l = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return l.ToArray();
            foreach (Collider c in Live())
                if (Wanted(c, layerMask, queryTriggerInteraction) && RayTest(c, ray, maxDistance, out RaycastHit h)) l.Add(h);
            // Hits come back sorted nearest first here, unlike Unity, whose RaycastAll gives them
            // in no guaranteed order.
            l.Sort((a, b) => a.distance.CompareTo(b.distance));
            return l.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = all.Length > 0 ? all[0] : default;
            return all.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, queryTriggerInteraction);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var l = new List<Collider>();
            foreach (Collider c in Live())
                if (Wanted(c, layerMask, queryTriggerInteraction) && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) l.Add(c);
            return l.ToArray();
        }

        static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb)
        {
            if (!ba.Intersects(bb)) return false;
            if (a.IsSphere) return (b.ClosestPoint(ba.center) - ba.center).sqrMagnitude <= ba.extents.x * ba.extents.x;
            if (b.IsSphere) return (a.ClosestPoint(bb.center) - bb.center).sqrMagnitude <= bb.extents.x * bb.extents.x;
            // Two non-sphere colliders count as touching whenever their axis-aligned bounds meet,
            // unlike Unity, which tests their real shapes.
            return true;
        }

        // Called by EngineHost after FixedUpdate, once per fixed step.
        public static void HostStep(float dt)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)o).Step(dt);
            foreach (Object o in Object.FindObjectsOfType(typeof(FixedJoint))) ((FixedJoint)o).Hold();
            foreach (Object o in Object.FindObjectsOfType(typeof(ConfigurableJoint))) ((ConfigurableJoint)o).Hold(dt);
            ignored.RemoveWhere(p => p.Item1 == null || p.Item2 == null);

            // Bodies joined by a joint without enableCollision do not collide with each other.
            var joined = new HashSet<(Rigidbody, Rigidbody)>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Joint)))
            {
                var j = (Joint)o;
                Rigidbody a = j.GetComponent<Rigidbody>(), b = j.connectedBody;
                if (!j.enableCollision && a != null && b != null) { joined.Add((a, b)); joined.Add((b, a)); }
            }

            // Sweep along x over the world bounds.
            List<Collider> cols = Live();
            var items = new List<(Collider c, Bounds b, Rigidbody rb)>();
            foreach (Collider c in cols) items.Add((c, c.bounds, c.attachedRigidbody));
            items.Sort((p, q) => p.b.min.x.CompareTo(q.b.min.x));
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < items.Count; i++)
            {
                var A = items[i];
                float maxX = A.b.max.x;
                for (int k = i + 1; k < items.Count && items[k].b.min.x <= maxX; k++)
                {
                    var B = items[k];
                    if (A.rb == null && B.rb == null || A.rb == B.rb) continue;
                    bool trigger = A.c.isTrigger || B.c.isTrigger;
                    if (!trigger && (A.rb == null || A.rb.isKinematic) && (B.rb == null || B.rb.isKinematic)) continue;
                    if (ignored.Contains((A.c, B.c)) || ignoredLayers.Contains((A.c.gameObject.layer, B.c.gameObject.layer)) || A.rb != null && B.rb != null && joined.Contains((A.rb, B.rb))) continue;
                    if (!Overlap(A.c, A.b, B.c, B.b)) continue;
                    var key = A.c.GetInstanceID() < B.c.GetInstanceID() ? (A.c, B.c) : (B.c, A.c);
                    now[key] = trigger;
                }
            }
            var old = touching;
            touching = now;
            foreach (var kv in now)
            {
                Collider a = kv.Key.Item1, b = kv.Key.Item2;
                bool was = old.ContainsKey(kv.Key);
                if (kv.Value) { string m = was ? "OnTriggerStay" : "OnTriggerEnter"; Send(a, m, b); Send(b, m, a); }
                else if (!was) { Send(a, "OnCollisionEnter", MakeCollision(a, b)); Send(b, "OnCollisionEnter", MakeCollision(b, a)); }
            }
            // Pairs that stopped touching; a destroyed or disabled collider sends nothing, as in Unity.
            foreach (var kv in old)
            {
                Collider a = kv.Key.Item1, b = kv.Key.Item2;
                if (!kv.Value || now.ContainsKey(kv.Key) || !Alive(a) || !Alive(b)) continue;
                Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a);
            }
        }
        internal static void HostForget(Collider c)
        {
            var kept = new Dictionary<(Collider, Collider), bool>();
            foreach (var kv in touching) if (kv.Key.Item1 != c && kv.Key.Item2 != c) kept[kv.Key] = kv.Value;
            touching = kept;
        }
        static bool Alive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        // To the collider's object and, if different, its rigidbody's object.
        static void Send(Collider to, string message, object arg)
        {
            if (!Alive(to)) return;
            GameObject g = to.gameObject;
            Rigidbody rb = to.attachedRigidbody;
            g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && rb.gameObject != g && rb.gameObject != null) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static Collision MakeCollision(Collider self, Collider other)
        {
            Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
            Vector3 cs = self.bounds.center, p = other.ClosestPoint(cs), n = cs - p;
            if (n.sqrMagnitude < 1E-12f) n = cs - other.bounds.center;
            // The impulse is left as zero and there is always a single contact point. Unity
            // reports the impulse applied to resolve the contact.
            return new Collision
            {
                collider = other, rigidbody = ro,
                relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero),
                contacts = new[] { new ContactPoint { point = p, normal = n.normalized, thisCollider = self, otherCollider = other } },
            };
        }

        // Called by EngineHost.Reset between tests.
        public static void HostReset()
        {
            ignored.Clear();
            ignoredLayers.Clear();
            touching = new Dictionary<(Collider, Collider), bool>();
            // Gravity comes back to zero, not Unity's default of (0, -9.81, 0).
            gravity = Vector3.zero;
            queriesHitTriggers = true;
        }
    }
}
