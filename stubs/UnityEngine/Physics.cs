// Stand-in for Unity's 3D physics as the game uses it: box and character-controller colliders
// with axis-aligned bounds (rotation is not taken into account), rigidbodies moved by velocity and
// gravity (a falling solid one comes to rest on top of a solid collider that does not move), a
// CharacterController that stops on solid colliders, trigger and collision messages between overlapping
// colliders (one of them must have a rigidbody or character controller, as in Unity; they reach the
// collider's object and its rigidbody's object), and Raycast.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 min { get { return m_Center - m_Extents; } }
        public Vector3 max { get { return m_Center + m_Extents; } }

        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }

        public bool Contains(Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }

        /// <summary>Distance along the ray to the box, or -1 when the ray misses it.</summary>
        internal float Cast(Vector3 origin, Vector3 dir)
        {
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], d = dir[i], lo = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1f;
            }
            return tmin;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal bool Live { get { return m_Enabled && !m_Destroyed && gameObject.activeInHierarchy; } }

        internal bool Moves
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                    if (t.m_GameObject.GetComponent<Rigidbody>() != null || t.m_GameObject.GetComponent<CharacterController>() != null) return true;
                return false;
            }
        }

        /// <summary>The box around an upright capsule.</summary>
        protected Bounds CapsuleBounds(Vector3 center, float radius, float height)
        {
            Vector3 s = Abs(transform.lossyScale);
            return new Bounds(transform.TransformPoint(center), new Vector3(radius * 2f * s.x, Math.Max(height, radius * 2f) * s.y, radius * 2f * s.z));
        }

        protected static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(m_Center), Abs(Vector3.Scale(m_Size, s)));
            }
        }
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
    }

    public class CharacterController : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public override Bounds bounds { get { return CapsuleBounds(m_Center, m_Radius, m_Height); } }

        /// <summary>Moves axis by axis (y first), stopping at the face of any solid collider in the way.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            // There is no step offset or skin width: any ledge in the way stops a horizontal move,
            // where Unity would step up onto one no higher than stepOffset. No
            // OnControllerColliderHit message is sent for what the move runs into, as Unity would
            // send.
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            List<Collider> solids = Physics.Solids(this);
            for (int axis = 0; axis < 3; axis++)
            {
                int a = axis == 0 ? 1 : axis == 1 ? 0 : 2;
                float d = motion[a];
                if (d == 0f) continue;
                Vector3 step = Vector3.zero;
                step[a] = d;
                transform.position += step;
                Bounds me = bounds;
                foreach (Collider other in solids)
                {
                    Bounds b = other.bounds;
                    if (!me.Intersects(b) || Touching(me, b, a)) continue;
                    Vector3 p = transform.position;
                    float push = d > 0 ? b.min[a] - me.max[a] : b.max[a] - me.min[a];
                    if (Math.Abs(push) > Math.Abs(d) + 0.001f) continue;
                    p[a] += push;
                    transform.position = p;
                    me = bounds;
                    if (a == 1) flags |= d < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                    else flags |= CollisionFlags.Sides;
                }
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }

        /// <summary>Only touching across the axis of the move (standing on two boxes side by side), so it does not stop it.</summary>
        static bool Touching(Bounds me, Bounds b, int axis)
        {
            for (int i = 0; i < 3; i++)
                if (i != axis && Math.Min(me.max[i], b.max[i]) - Math.Max(me.min[i], b.min[i]) < 0.001f) return true;
            return false;
        }

    }

    public class Rigidbody : Component
    {
        [SerializeField] Vector3 m_Velocity;
        [SerializeField] Vector3 m_AngularVelocity;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        /// <summary>
        /// Only stored: Simulate moves bodies by velocity but never turns them, while Unity rotates
        /// a non-kinematic body by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

    }

    public class Collision
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }
        /// <summary>
        /// Both give the other collider's own object; Unity gives the object of its attached
        /// rigidbody when it has one, and the collider's object only when it has none.
        /// </summary>
        public GameObject gameObject { get { return m_Collider.gameObject; } }
        public Transform transform { get { return m_Collider.transform; } }
        public Rigidbody rigidbody { get { return m_Collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;

        static readonly HashSet<long> s_Touching = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider, Collider>> s_Pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        static readonly List<Collider> s_Live = new List<Collider>();
        static readonly bool[,] s_Ignored = new bool[32, 32];

        internal static void Reset()
        {
            s_Touching.Clear();
            s_Pairs.Clear();
            Array.Clear(s_Ignored, 0, s_Ignored.Length);
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            // Layers outside 0..31 wrap round here through & 31 (layer 33 acts as layer 1); Unity
            // rejects them with an error and changes nothing.
            s_Ignored[layer1 & 31, layer2 & 31] = ignore;
            s_Ignored[layer2 & 31, layer1 & 31] = ignore;
        }

        static void Gather()
        {
            s_Live.Clear();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.Live) s_Live.Add(col);
                }
            }
        }

        internal static List<Collider> Solids(Collider mover)
        {
            Gather();
            List<Collider> solids = new List<Collider>();
            foreach (Collider c in s_Live)
                if (!c.isTrigger && c.gameObject != mover.gameObject && !s_Ignored[c.gameObject.layer & 31, mover.gameObject.layer & 31]
                    && !c.transform.IsChildOf(mover.transform)) solids.Add(c);
            return solids;
        }

        /// <summary>Moves the rigidbodies, then sends enter/stay/exit messages for the pairs that overlap.</summary>
        internal static void Simulate(float dt, List<GameObject> objects)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                // Bodies are only moved: nothing keeps them apart sideways or upward, and two
                // rigidbodies pass through each other. The only contact resolved is Land's stop on
                // a static solid below, tested only with the first collider on the body's own
                // object, while Unity resolves every contact, including those of colliders on
                // child objects.
                go.transform.position += rb.velocity * dt;
                Collider body = go.GetComponent<Collider>();
                if (body != null && body.Live && !body.isTrigger && rb.velocity.y < 0f) Land(rb, body);
            }
            Gather();
            Collider[] cols = s_Live.ToArray();
            Bounds[] bounds = new Bounds[cols.Length];
            for (int i = 0; i < cols.Length; i++) bounds[i] = cols[i].bounds;
            int[] order = new int[cols.Length];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            Array.Sort(order, (a, b) => bounds[a].min.x.CompareTo(bounds[b].min.x));
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int oi = 0; oi < order.Length; oi++)
            {
                int i = order[oi];
                for (int oj = oi + 1; oj < order.Length; oj++)
                {
                    int j = order[oj];
                    if (bounds[j].min.x > bounds[i].max.x) break;
                    Collider a = cols[i], b = cols[j];
                    if (a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j])) continue;
                    if (s_Ignored[a.gameObject.layer & 31, b.gameObject.layer & 31]) continue;
                    // A kinematic rigidbody counts as moving here, so a kinematic body touching a
                    // static collider or another kinematic body gets OnCollision messages; Unity
                    // sends those only when one of the pair is a non-kinematic rigidbody.
                    if (!a.Moves && !b.Moves) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    long key = Key(a, b);
                    now.Add(key);
                    s_Pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
                    if (!s_Touching.Contains(key)) entered.Add(s_Pairs[key]);
                    else Send(a, b, "Stay");
                }
            }
            foreach (KeyValuePair<Collider, Collider> p in entered) Send(p.Key, p.Value, "Enter");
            foreach (long key in s_Touching)
            {
                if (now.Contains(key)) continue;
                KeyValuePair<Collider, Collider> p = s_Pairs[key];
                s_Pairs.Remove(key);
                if (!p.Key.m_Destroyed && !p.Value.m_Destroyed) Send(p.Key, p.Value, "Exit");
            }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        /// <summary>A falling solid body comes to rest on top of a solid collider that does not move (the ground),
        /// still touching it, so the pair gets its collision message.</summary>
        static void Land(Rigidbody rb, Collider body)
        {
            foreach (Collider c in Solids(body))
            {
                if (c.Moves) continue;
                Bounds b = body.bounds, under = c.bounds;
                if (!b.Intersects(under) || b.center.y < under.max.y) continue;
                rb.transform.position += new Vector3(0f, under.max.y - b.min.y, 0f);
                rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
                return;
            }
        }

        static long Key(Collider a, Collider b)
        {
            int x = Math.Min(a.GetInstanceID(), b.GetInstanceID()), y = Math.Max(a.GetInstanceID(), b.GetInstanceID());
            return ((long)x << 32) | (uint)y;
        }

        static void Send(Collider a, Collider b, string phase)
        {
            if (a is CharacterController && b is CharacterController && !a.isTrigger && !b.isTrigger) return;
            bool trigger = a.isTrigger || b.isTrigger;
            if (trigger)
            {
                Deliver(a, "OnTrigger" + phase, b);
                Deliver(b, "OnTrigger" + phase, a);
            }
            else if (a is CharacterController || b is CharacterController) return;
            else
            {
                Deliver(a, "OnCollision" + phase, new Collision { m_Collider = b });
                Deliver(b, "OnCollision" + phase, new Collision { m_Collider = a });
            }
        }

        /// <summary>To the collider's object and, as in Unity, to the object of the rigidbody it belongs to.</summary>
        static void Deliver(Collider to, string message, object arg)
        {
            if (to.m_Destroyed || !to.gameObject.activeInHierarchy) return;
            Rigidbody body = to.attachedRigidbody;
            foreach (GameObject go in body != null && body.gameObject != to.gameObject ? new[] { to.gameObject, body.gameObject } : new[] { to.gameObject })
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && mb.m_EnableDelivered) Messages.Send(mb, message, arg);
                }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit hit; return Raycast(origin, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit hit; return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            Gather();
            float best = float.MaxValue;
            foreach (Collider c in s_Live)
            {
                if ((layerMask & (1 << (c.gameObject.layer & 31))) == 0) continue;
                Bounds b = c.bounds;
                if (b.Contains(origin)) continue;
                float t = b.Cast(origin, dir);
                if (t < 0f || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { m_Collider = c, m_Distance = t, m_Point = origin + dir * t };
            }
            return hitInfo.m_Collider != null;
        }
    }
}
