// Stand-in for Unity's plain 3D and 2D physics (rigidbodies, box colliders, contacts, Physics.Raycast, Physics2D line casts); the engine is not on these machines.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's fourth mode, VelocityChange, is absent. The three kept have Unity's values, and
    /// Change returns any other value unscaled.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotation = 112, FreezeAll = 126
    }

    // What a physics world needs of a rigidbody (3D or 2D).
    internal interface IBody
    {
        bool Moving { get; }
        Vector3 Velocity { get; set; }
        void Integrate(float h, bool first);
    }

    // Forces of every mode wait for the next step, as in Unity; Force/Acceleration act over one fixed step.
    public class Rigidbody : Component, IBody
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;   // radians per second about a world axis
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        Vector3 pendingVelocity, pendingSpin;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { pendingVelocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode) { pendingSpin += Change(torque, mode); }

        // The inertia is taken as the mass.
        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        bool IBody.Moving { get { return !isKinematic; } }
        Vector3 IBody.Velocity { get { return velocity; } set { velocity = value; } }

        void IBody.Integrate(float h, bool first)
        {
            if (isKinematic) { pendingVelocity = pendingSpin = Vector3.zero; return; }
            if (first)
            {
                velocity += pendingVelocity; angularVelocity += pendingSpin;
                pendingVelocity = pendingSpin = Vector3.zero;
            }
            if (useGravity) velocity += Physics.gravity * h;
            velocity *= Mathf.Clamp01(1f - drag * h);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * h);
            velocity = Freeze(velocity, (int)RigidbodyConstraints.FreezePositionX);
            angularVelocity = Freeze(angularVelocity, (int)RigidbodyConstraints.FreezeRotationX);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            transform.position += velocity * h;
            float degrees = angularVelocity.magnitude * h * Mathf.Rad2Deg;
            if (degrees > 0f) transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity) * transform.rotation;
        }

        // Zeroes the components whose freeze flags (X, then Y, then Z) are set.
        Vector3 Freeze(Vector3 v, int xFlag)
        {
            int c = (int)constraints;
            if ((c & xFlag) != 0) v.x = 0f;
            if ((c & (xFlag << 1)) != 0) v.y = 0f;
            if ((c & (xFlag << 2)) != 0) v.z = 0f;
            return v;
        }
    }

    public class Rigidbody2D : Component, IBody
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;
        public float gravityScale = 1f;
        public bool isKinematic;
        Vector2 pendingVelocity;

        public void AddForce(Vector2 force) { pendingVelocity += force * (Time.fixedDeltaTime / mass); }

        bool IBody.Moving { get { return !isKinematic; } }
        Vector3 IBody.Velocity { get { return velocity; } set { velocity = value; } }

        void IBody.Integrate(float h, bool first)
        {
            if (isKinematic) { pendingVelocity = Vector2.zero; return; }
            if (first) { velocity += pendingVelocity; pendingVelocity = Vector2.zero; }
            velocity += Physics2D.gravity * (gravityScale * h);
            velocity *= Mathf.Clamp01(1f - drag * h);
            transform.position += (Vector3)(velocity * h);
        }
    }

    // Colliders are boxes that turn with their object: the local box's center placed by the transform, its size times the lossy scale;
    // bounds is the world-axis box around the turned one.
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled { get; set; } = true;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public Bounds bounds
        {
            get
            {
                Vector3[] h = HalfAxes();
                return new Bounds(Center, new Vector3(Radius(h, Vector3.right), Radius(h, Vector3.up), Radius(h, Vector3.forward)) * 2f);
            }
        }
        internal Vector3 Center { get { return transform.TransformPoint(LocalCenter); } }
        internal Vector3[] HalfAxes()
        {
            Vector3 h = Vector3.Scale(LocalSize, transform.lossyScale) * 0.5f;
            Quaternion r = transform.rotation;
            return new[] { r * new Vector3(h.x, 0f, 0f), r * new Vector3(0f, h.y, 0f), r * new Vector3(0f, 0f, h.z) };
        }
        // Half the box's extent along the unit axis n.
        internal static float Radius(Vector3[] halfAxes, Vector3 n) { return halfAxes.Sum(a => Mathf.Abs(Vector3.Dot(a, n))); }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    // A unit box scaled by the transform (a floor or plane is given its size by its scale).
    public class MeshCollider : Collider { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        /// <summary>
        /// Rotation is not applied here, whereas Unity's 2D bounds enclose a turned box. The box
        /// also has zero depth along z.
        /// </summary>
        public Bounds bounds { get { return PhysicsWorld.Box(transform, offset, LocalSize); } }
        internal virtual Vector2 LocalSize { get { return new Vector2(1f, 1f); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        internal override Vector2 LocalSize { get { return size; } }
    }

    // The other side of a contact.
    public class Collision
    {
        public Transform transform;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// This field is internal, so game code cannot read the hit distance, unlike Unity's public
        /// RaycastHit.distance.
        /// </summary>
        internal float distance;
        public Vector2 textureCoord;
        public Collider collider;

        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; }
        }
    }

    public struct RaycastHit2D
    {
        internal float fraction;
        public Collider2D collider;

        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly PhysicsWorld world = new PhysicsWorld(false), world2D = new PhysicsWorld(true);
        static int lastFrame;

#pragma warning disable CA2255 // the engine library hooks itself into the player loop on load
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() { Engine.PhysicsStep = Simulate; }
#pragma warning restore CA2255

        // One frame of both worlds; a frame count that went back means Engine.Reset, so the defaults come back.
        internal static void Simulate(float dt)
        {
            if (Time.frameCount <= lastFrame)
            {
                gravity = new Vector3(0f, -9.81f, 0f);
                Physics2D.gravity = new Vector2(0f, -9.81f);
                world.Clear(); world2D.Clear();
            }
            lastFrame = Time.frameCount;
            if (dt <= 0f) return;
            var shapes = new List<PhysicsWorld.Shape>(); var shapes2D = new List<PhysicsWorld.Shape>();
            var bodies = new List<IBody>(); var bodies2D = new List<IBody>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabled)
                        shapes.Add(new PhysicsWorld.Shape { collider = c, body = col.attachedRigidbody, trigger = col.isTrigger });
                    else if (c is Collider2D col2 && col2.enabled)
                        shapes2D.Add(new PhysicsWorld.Shape { collider = c, body = col2.attachedRigidbody, trigger = col2.isTrigger });
                    else if (c is Rigidbody) bodies.Add((IBody)c);
                    else if (c is Rigidbody2D) bodies2D.Add((IBody)c);
                }
            }
            world.Step(dt, shapes, bodies);
            world2D.Step(dt, shapes2D, bodies2D);
        }

        // Rays that start inside a box do not hit it, as in Unity; triggers are hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider c in PhysicsWorld.Live<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                // The ray is tested against bounds, the world-axis box around a turned collider. A
                // turned box can therefore be hit near a corner outside its faces, where Unity
                // would miss it, and LinecastAll tests bounds the same way.
                if (!PhysicsWorld.Slab(ray.origin, ray.direction, b, 3, out float t) || t < 0f || t > maxDistance) continue;
                if (found && t >= hitInfo.distance) continue;
                found = true;
                Vector3 p = ray.GetPoint(t);
                // Texture coordinates on the face hit of the collider's own box, so they turn with the object.
                Vector3 lp = c.transform.InverseTransformPoint(p) - c.LocalCenter, ls = c.LocalSize;
                int face = 0;
                for (int k = 1; k < 3; k++)
                    if (Mathf.Abs(PhysicsWorld.Get(lp, k)) * PhysicsWorld.Get(ls, face) > Mathf.Abs(PhysicsWorld.Get(lp, face)) * PhysicsWorld.Get(ls, k)) face = k;
                // Unity gives textureCoord only for a MeshCollider and Vector2.zero for any other
                // collider. Here every collider, BoxCollider included, gets coordinates from the
                // face of its box.
                int u = face == 0 ? 2 : 0, v = face == 1 ? 2 : 1;
                var lb = new Bounds(Vector3.zero, ls);
                hitInfo = new RaycastHit
                {
                    distance = t, collider = c,
                    textureCoord = new Vector2(PhysicsWorld.Fraction(lp, lb, u), PhysicsWorld.Fraction(lp, lb, v))
                };
            }
            return found;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Every collider the segment crosses (a point when start == end), nearest first; starting inside is a hit at fraction 0.
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in PhysicsWorld.Live<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!PhysicsWorld.Slab(start, end - start, c.bounds, 2, out float t) || t > 1f) continue;
                hits.Add(new RaycastHit2D { fraction = Mathf.Max(t, 0f), collider = c });
            }
            return hits.OrderBy(h => h.fraction).ToArray();
        }
    }

    // One physics world (3D, or 2D when flat): integration, push-out from static colliders, contact messages.
    internal sealed class PhysicsWorld
    {
        internal sealed class Shape
        {
            public Component collider;
            public Component body;
            public bool trigger;
            public Bounds bounds { get { return collider is Collider c ? c.bounds : ((Collider2D)collider).bounds; } }
        }

        const float Skin = 0.01f;   // contact offset: boxes this close touch, so a body resting on a floor stays in contact
        readonly bool flat;
        readonly string suffix;
        HashSet<(Component, Component)> contacts = new HashSet<(Component, Component)>();

        internal PhysicsWorld(bool flat) { this.flat = flat; suffix = flat ? "2D" : ""; }
        internal void Clear() { contacts.Clear(); }
        int Dims { get { return flat ? 2 : 3; } }

        internal void Step(float dt, List<Shape> shapes, List<IBody> bodies)
        {
            // Unity runs whole fixed steps and carries the leftover time into the next frame. Here
            // the frame is cut into n equal substeps and nothing is carried. For example, dt 0.05
            // with fixedDeltaTime 0.02 gives 2.5 − 0.001, rounded up to n = 3 substeps of about
            // 0.0167 each.
            int n = Mathf.Max(1, Mathf.CeilToInt(dt / Time.fixedDeltaTime - 0.001f));
            for (int i = 0; i < n; i++)
            {
                foreach (IBody b in bodies) b.Integrate(dt / n, i == 0);
                PushOut(shapes);
            }

            var now = new HashSet<(Component, Component)>();
            var messages = new List<Action>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    if ((a.body == null && b.body == null) || (a.body != null && ReferenceEquals(a.body, b.body))) continue;
                    bool trigger = a.trigger || b.trigger;
                    if (!trigger && !Moving(a.body) && !Moving(b.body)) continue;
                    if (flat ? !Overlap(a.bounds, b.bounds) : !Overlap((Collider)a.collider, (Collider)b.collider)) continue;
                    now.Add((a.collider, b.collider));
                    if (contacts.Contains((a.collider, b.collider)) || contacts.Contains((b.collider, a.collider))) continue;
                    messages.Add(() => { Notify(a, b, trigger); Notify(b, a, trigger); });
                }
            contacts = now;
            foreach (Action send in messages) send();
        }

        static bool Moving(Component body) { return body is IBody b && b.Moving; }

        // Moves each moving body out of the static solid boxes it overlaps along the shallowest axis and stops its velocity into them.
        void PushOut(List<Shape> shapes)
        {
            // Only static solid colliders push bodies out. Two moving bodies pass through each
            // other here, where Unity's solver would separate them.
            foreach (Shape s in shapes)
            {
                if (s.trigger || !(s.body is IBody body) || !body.Moving) continue;
                foreach (Shape o in shapes)
                {
                    if (o.trigger || o.body != null) continue;
                    Bounds a = s.bounds, b = o.bounds;
                    int axis = -1;
                    float depth = float.MaxValue;
                    for (int k = 0; k < Dims; k++)
                    {
                        float d = Mathf.Min(Get(a.max, k) - Get(b.min, k), Get(b.max, k) - Get(a.min, k));
                        if (d <= 0f) { axis = -1; break; }
                        if (d < depth) { depth = d; axis = k; }
                    }
                    if (axis < 0) continue;
                    float side = Get(a.center, axis) < Get(b.center, axis) ? -1f : 1f;
                    Vector3 move = Vector3.zero;
                    Set(ref move, axis, side * depth);
                    s.body.transform.position += move;
                    Vector3 v = body.Velocity;
                    if (Get(v, axis) * side < 0f) { Set(ref v, axis, 0f); body.Velocity = v; }
                }
            }
        }

        bool Overlap(Bounds a, Bounds b)
        {
            for (int k = 0; k < Dims; k++)
                if (Get(a.min, k) > Get(b.max, k) + Skin || Get(b.min, k) > Get(a.max, k) + Skin) return false;
            return true;
        }

        // Separating axes on the faces of both boxes: exact while they turn about one shared axis (tiles about the vertical, pancakes about x).
        static bool Overlap(Collider a, Collider b)
        {
            Vector3[] ha = a.HalfAxes(), hb = b.HalfAxes();
            Vector3 d = b.Center - a.Center;
            foreach (Transform t in new[] { a.transform, b.transform })
                foreach (Vector3 n in new[] { t.right, t.up, t.forward })
                    if (Mathf.Abs(Vector3.Dot(d, n)) > Collider.Radius(ha, n) + Collider.Radius(hb, n) + Skin) return false;
            return true;
        }

        // Sends the message to every script of the collider's object, and of its rigidbody's object if that is another one.
        void Notify(Shape self, Shape other, bool trigger)
        {
            // Only Enter messages are ever sent. Unity also sends Stay and Exit messages, which
            // never occur here.
            string message = (trigger ? "OnTriggerEnter" : "OnCollisionEnter") + suffix;
            object arg = trigger ? other.collider : new Collision { transform = (other.body ?? other.collider).transform };
            Deliver(self.collider.gameObject, message, arg);
            if (self.body != null && self.body.gameObject != self.collider.gameObject) Deliver(self.body.gameObject, message, arg);
        }

        static void Deliver(GameObject go, string message, object arg)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Send(mb, message, arg);
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy)
                    foreach (T c in go.components.OfType<T>().ToList()) yield return c;
        }

        // The world-axis box of a flat local box (center, size): centred on the transformed center, sized by the lossy scale; rotation is ignored.
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 s = Vector3.Scale(size, t.lossyScale);
            return new Bounds(t.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0f));
        }

        // Slab test of the line origin + direction * t against the box on the first dims axes: t where it enters.
        internal static bool Slab(Vector3 origin, Vector3 direction, Bounds b, int dims, out float enter)
        {
            enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int k = 0; k < dims; k++)
            {
                float o = Get(origin, k), d = Get(direction, k), lo = Get(b.min, k), hi = Get(b.max, k);
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            return exit >= Mathf.Max(enter, 0f);
        }

        internal static float Fraction(Vector3 p, Bounds b, int k)
        {
            float size = Get(b.size, k);
            return size > 0f ? Mathf.Clamp01((Get(p, k) - Get(b.min, k)) / size) : 0f;
        }

        internal static float Get(Vector3 v, int k) { return k == 0 ? v.x : k == 1 ? v.y : v.z; }
        internal static void Set(ref Vector3 v, int k, float value)
        {
            if (k == 0) v.x = value; else if (k == 1) v.y = value; else v.z = value;
        }
    }
}
