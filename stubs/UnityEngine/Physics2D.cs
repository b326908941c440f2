// Stand-in for Unity's 2D physics (Rigidbody2D, the 2D colliders, Physics2D and the collision
// types): a plain step that moves bodies by velocity and gravity, finds overlapping box / circle
// shapes (rotation ignored, a polygon counts as its bounding box), pushes dynamic bodies out of
// solid shapes and sends the trigger and collision messages; queries answer from the same shapes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float mass = 1f;
        public float gravityScale = 1f;

        /// <summary>
        /// Force mode changes velocity at once by force over mass times the fixed step. For
        /// example, (10, 0) on mass 2 with a step of 0.02 gives (0.1, 0). Unity instead stores the
        /// force and applies it during the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }

        /// <summary>The force moves the body as AddForce does; the turn it would give is left out.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
        }
    }

    /// <summary>
    /// Only bounciness is kept; Unity's PhysicsMaterial2D also has friction, and no friction is
    /// applied anywhere in this step.
    /// </summary>
    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;

        internal virtual Vector2 LocalCenter
        {
            get { return Vector2.zero; }
        }

        internal virtual Vector2 LocalHalf
        {
            get { return Vector2.zero; }
        }

        internal Vector2 Center
        {
            get { return transform.TransformPoint(offset + LocalCenter); }
        }

        /// <summary>Half the world size (a circle: its radius on both axes).</summary>
        internal virtual Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(LocalHalf.x * s.x), Mathf.Abs(LocalHalf.y * s.y));
            }
        }

        /// <summary>The body the collider moves with: a Rigidbody2D on its object or a parent.</summary>
        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get { return new Bounds(Center, Half * 2f); }
        }

        /// <summary>The point of the shape nearest to p (p itself when inside).</summary>
        internal Vector2 Closest(Vector2 p)
        {
            Vector2 c = Center, h = Half;
            if (this is CircleCollider2D)
            {
                Vector2 d = p - c;
                return d.magnitude <= h.x ? p : c + d.normalized * h.x;
            }
            return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
        }

        public bool OverlapPoint(Vector2 point)
        {
            return Closest(point) == point;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 LocalHalf
        {
            get { return size * 0.5f; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                return new Vector2(r, r);
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points;

        Vector2 Min
        {
            get { return new Vector2(points.Min(p => p.x), points.Min(p => p.y)); }
        }

        Vector2 Max
        {
            get { return new Vector2(points.Max(p => p.x), points.Max(p => p.y)); }
        }

        internal override Vector2 LocalCenter
        {
            get { return (Min + Max) * 0.5f; }
        }

        internal override Vector2 LocalHalf
        {
            get { return (Max - Min) * 0.5f; }
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 normal { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    /// <summary>
    /// Unity's Collision2D also offers collider, otherCollider, transform and contactCount; this
    /// stub fills only these four.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    /// <summary>
    /// Unity's RaycastHit2D also has normal, fraction, rigidbody and transform, and converts to
    /// bool (true on a hit); this stub has only these three and no such conversion.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics2D
    {
        const float Skin = 0.01f;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        internal static readonly bool[,] ignored = new bool[32, 32];
        static List<Contact> contacts = new List<Contact>();

        /// <summary>Two colliders touching in a step; normal points from b toward a.</summary>
        class Contact
        {
            public Collider2D a, b;
            public Rigidbody2D ra, rb;
            public bool trigger;
            public Vector2 normal, point, velocity;

            public bool Same(Contact o)
            {
                return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a);
            }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Host.objects.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled);
        }

        /// <summary>Without a layer mask Unity leaves out the Ignore Raycast layer (2).</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            // Unity's OverlapCircleAll also takes a layer mask and depth limits as optional
            // arguments; here the mask is fixed and there are no depth limits.
            return Colliders(~4).Where(c => (c.Closest(point) - point).sqrMagnitude <= radius * radius).ToArray();
        }

        /// <summary>
        /// In Unity, distance and layerMask are optional with defaults of infinity and the default
        /// raycast layers; here all four arguments must be given.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = Cast(c, origin, d);
                if (t <= distance)
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, distance = t });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>How far along the ray the shape is entered (0 from inside, infinity if missed).</summary>
        static float Cast(Collider2D c, Vector2 o, Vector2 d)
        {
            Vector2 center = c.Center, h = c.Half, m = o - center;
            if (c is CircleCollider2D)
            {
                float b = m.x * d.x + m.y * d.y, k = m.sqrMagnitude - h.x * h.x;
                if (k <= 0f)
                {
                    return 0f;
                }
                return b > 0f || b * b < k ? float.PositiveInfinity : -b - Mathf.Sqrt(b * b - k);
            }
            float t0 = 0f, t1 = float.PositiveInfinity;
            Slab(m.x, d.x, h.x, ref t0, ref t1);
            Slab(m.y, d.y, h.y, ref t0, ref t1);
            return t0 <= t1 ? t0 : float.PositiveInfinity;
        }

        static void Slab(float o, float d, float h, ref float t0, ref float t1)
        {
            if (Mathf.Abs(d) < 1e-6f)
            {
                if (Mathf.Abs(o) > h)
                {
                    t0 = float.PositiveInfinity;
                }
                return;
            }
            float a = (-h - o) / d, b = (h - o) / d;
            t0 = Mathf.Max(t0, Mathf.Min(a, b));
            t1 = Mathf.Min(t1, Mathf.Max(a, b));
        }

        /// <summary>The physics step, run by Host after FixedUpdate.</summary>
        internal static void Simulate(float dt)
        {
            List<Collider2D> cols = new List<Collider2D>();
            foreach (GameObject go in Host.objects.Where(g => g.activeInHierarchy))
            {
                foreach (Rigidbody2D body in go.GetComponents<Rigidbody2D>())
                {
                    if (!body.isKinematic)
                    {
                        body.velocity += gravity * body.gravityScale * dt;
                    }
                    body.transform.position += (Vector3)(body.velocity * dt);
                    body.transform.Rotate(0f, 0f, body.angularVelocity * dt);
                }
                cols.AddRange(go.GetComponents<Collider2D>().Where(c => c.enabled));
            }
            List<Rigidbody2D> bodies = cols.Select(c => c.Body).ToList();
            List<Bounds> boxes = cols.Select(c => c.bounds).ToList();
            List<Contact> now = new List<Contact>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    // static pairs and kinematic pairs touch only through a trigger
                    if (bodies[i] == bodies[j] || ignored[cols[i].gameObject.layer, cols[j].gameObject.layer] || Apart(boxes[i], boxes[j])
                        || !trigger && !Dynamic(bodies[i]) && !Dynamic(bodies[j]))
                    {
                        continue;
                    }
                    Contact c = new Contact { a = cols[i], b = cols[j], ra = bodies[i], rb = bodies[j], trigger = trigger };
                    if (Touch(c) < -Skin)
                    {
                        continue;
                    }
                    if (!c.trigger)
                    {
                        Resolve(c);
                    }
                    now.Add(c);
                }
            }
            List<Contact> before = contacts;
            contacts = now;
            foreach (Contact c in now)
            {
                Report(c, before.Any(c.Same) ? "Stay" : "Enter");
            }
            foreach (Contact c in before.Where(p => !now.Any(p.Same)))
            {
                Report(c, "Exit");
            }
        }

        static bool Apart(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center, e = a.extents + b.extents;
            return Mathf.Abs(d.x) > e.x + Skin || Mathf.Abs(d.y) > e.y + Skin;
        }

        static bool Dynamic(Rigidbody2D rb)
        {
            return rb != null && !rb.isKinematic;
        }

        /// <summary>Sets the contact's normal and point; returns the depth (negative: the gap).</summary>
        static float Touch(Contact c)
        {
            Vector2 ca = c.a.Center, cb = c.b.Center, ha = c.a.Half, hb = c.b.Half;
            bool roundA = c.a is CircleCollider2D, roundB = c.b is CircleCollider2D;
            if (roundA || roundB)
            {
                Collider2D round = roundA ? c.a : c.b, other = roundA ? c.b : c.a;
                Vector2 center = round.Center, q = other.Closest(center), d = center - q;
                float r = round.Half.x, depth;
                if (roundA && roundB)
                {
                    d = ca - cb;
                    q = cb + d.normalized * hb.x;
                    depth = ha.x + hb.x - d.magnitude;
                }
                else if (d.magnitude > 1e-5f)
                {
                    depth = r - d.magnitude;
                }
                else
                {
                    // the centre is inside the box: out through the nearest face
                    Vector2 rel = center - other.Center, h = other.Half;
                    float ox = h.x - Mathf.Abs(rel.x), oy = h.y - Mathf.Abs(rel.y);
                    d = ox < oy ? new Vector2(rel.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, rel.y < 0f ? -1f : 1f);
                    depth = r + Mathf.Min(ox, oy);
                }
                c.normal = d.magnitude > 1e-5f ? d.normalized : Vector2.up;
                c.normal = roundA ? c.normal : -c.normal;
                c.point = q;
                return depth;
            }
            Vector2 delta = ca - cb;
            float x = ha.x + hb.x - Mathf.Abs(delta.x), y = ha.y + hb.y - Mathf.Abs(delta.y);
            c.normal = x < y ? new Vector2(delta.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, delta.y < 0f ? -1f : 1f);
            c.point = new Vector2(Mid(ca.x, ha.x, cb.x, hb.x), Mid(ca.y, ha.y, cb.y, hb.y));
            return Mathf.Min(x, y);
        }

        static float Mid(float ca, float ha, float cb, float hb)
        {
            return (Mathf.Max(ca - ha, cb - hb) + Mathf.Min(ca + ha, cb + hb)) * 0.5f;
        }

        /// <summary>Pushes the dynamic bodies apart to just touching and stops them moving into each other.</summary>
        static void Resolve(Contact c)
        {
            Vector2 va = c.ra != null ? c.ra.velocity : Vector2.zero, vb = c.rb != null ? c.rb.velocity : Vector2.zero;
            c.velocity = vb - va;
            float ia = Dynamic(c.ra) ? 1f / c.ra.mass : 0f, ib = Dynamic(c.rb) ? 1f / c.rb.mass : 0f;
            float depth = Mathf.Max(Touch(c), 0f), vn = -(c.velocity.x * c.normal.x + c.velocity.y * c.normal.y);
            float bounce = -vn > 1f ? Mathf.Max(c.a.sharedMaterial?.bounciness ?? 0f, c.b.sharedMaterial?.bounciness ?? 0f) : 0f;
            float j = vn < 0f ? -(1f + bounce) * vn : 0f;
            if (ia > 0f)
            {
                c.ra.transform.position += (Vector3)(c.normal * (depth * ia / (ia + ib)));
                c.ra.velocity += c.normal * (j * ia / (ia + ib));
            }
            if (ib > 0f)
            {
                c.rb.transform.position -= (Vector3)(c.normal * (depth * ib / (ia + ib)));
                c.rb.velocity -= c.normal * (j * ib / (ia + ib));
            }
        }

        static void Report(Contact c, string phase)
        {
            if (c.trigger)
            {
                Send(c.a, "OnTrigger" + phase + "2D", c.b);
                Send(c.b, "OnTrigger" + phase + "2D", c.a);
                return;
            }
            Send(c.a, "OnCollision" + phase + "2D", Collision(c, c.b, c.rb, c.normal, c.velocity, phase));
            Send(c.b, "OnCollision" + phase + "2D", Collision(c, c.a, c.ra, -c.normal, -c.velocity, phase));
        }

        static Collision2D Collision(Contact c, Collider2D other, Rigidbody2D body, Vector2 normal, Vector2 velocity, string phase)
        {
            ContactPoint2D[] points = phase == "Exit" ? new ContactPoint2D[0] : new[] { new ContactPoint2D { normal = normal, point = c.point } };
            return new Collision2D { gameObject = other.gameObject, rigidbody = body, contacts = points, relativeVelocity = velocity };
        }

        static void Send(Collider2D to, string message, object value)
        {
            if (to.gameObject.activeInHierarchy)
            {
                to.gameObject.SendMessage(message, value);
            }
        }
    }
}
