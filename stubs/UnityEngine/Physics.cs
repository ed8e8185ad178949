// Stand-in for Unity's physics, kept plain: Rigidbody moves by its velocity each fixed step (and
// falls with useGravity), BoxCollider is an axis-aligned box scaled with its object, ignored layer
// pairs never touch, a new overlap sends OnCollisionEnter (OnTriggerEnter with a trigger) to both
// objects, and a moving body is pushed out of a box that has no Rigidbody. Also Raycast and Camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            // A rotated box becomes the axis-aligned box around its corners, so it reaches further
            // than Unity's rotated box.
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 w = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }
            return (min, max);
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = Vector3.Normalize(direction); }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        static bool Ignored(Collider a, Collider b) =>
            ignored.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer)));

        internal static void Clear() => touching.Clear();

        static List<Collider> Active() => Engine.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider>()).ToList();

        /// <summary>Overlap depth on each axis, or null when the boxes do not overlap.</summary>
        static Vector3? Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            float x = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
            float y = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
            float z = Math.Min(a.max.z, b.max.z) - Math.Max(a.min.z, b.min.z);
            return x > 0 && y > 0 && z > 0 ? new Vector3(x, y, z) : (Vector3?)null;
        }

        /// <summary>
        /// The axis of least overlap, pointing from b towards a; a body without gravity moves in the
        /// ground plane, so only x and z count for it.
        /// </summary>
        static Vector3 Normal(Vector3 depth, (Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, bool planar)
        {
            Vector3 d = (a.min + a.max) / 2 - (b.min + b.max) / 2;
            if (planar) depth.y = float.MaxValue;
            if (depth.x <= depth.y && depth.x <= depth.z) return new Vector3(d.x < 0 ? -1 : 1, 0, 0);
            if (depth.z <= depth.y) return new Vector3(0, 0, d.z < 0 ? -1 : 1);
            return new Vector3(0, d.y < 0 ? -1 : 1, 0);
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
            {
                if (rb.useGravity) rb.velocity = rb.velocity + new Vector3(0, -9.81f * dt, 0);
                rb.transform.position = rb.transform.position + rb.velocity * dt;
            }

            List<Collider> all = Active();
            var bounds = all.ToDictionary(c => c, c => c.Bounds());
            var bodies = all.ToDictionary(c => c, c => c.GetComponent<Rigidbody>());
            var order = all.Select((c, i) => (c, i)).ToDictionary(p => p.c, p => p.i);
            var now = new HashSet<(Collider, Collider)>();
            var events = new List<(Collider a, Collider b, Vector3 normal)>();
            foreach (Collider a in all)
            {
                Rigidbody body = bodies[a];
                if (body == null) continue;
                // A body meets many tiles at once; one new contact per kind of object and normal
                // axis a step keeps a flat wall of tiles from reflecting it twice, while a corner
                // still reflects it on both axes.
                var kinds = new HashSet<(int, string, Vector3)>();
                foreach (Collider b in all)
                {
                    if (b.gameObject == a.gameObject || Ignored(a, b)) continue;
                    Rigidbody other = bodies[b];
                    if (other != null && order[b] < order[a]) continue;
                    Vector3? depth = Overlap(bounds[a], bounds[b]);
                    if (depth == null) continue;
                    Vector3 normal = Normal(depth.Value, bounds[a], bounds[b], !body.useGravity);
                    now.Add((a, b));
                    bool fresh = !touching.Contains((a, b));
                    // After the first, fresh contacts of the same layer, tag and axis with objects
                    // that have no Rigidbody send no event, where Unity sends one per collider
                    // pair.
                    if (fresh && (other != null || kinds.Add((b.gameObject.layer, b.gameObject.tag, Vector3.Scale(normal, normal)))))
                        events.Add((a, b, normal));
                    // Two Rigidbodies only exchange events and pass through each other here,
                    // unlike Unity, which separates them.
                    if (other == null && !a.isTrigger && !b.isTrigger)
                    {
                        float push = normal.x != 0 ? depth.Value.x : normal.y != 0 ? depth.Value.y : depth.Value.z;
                        a.transform.position = a.transform.position + normal * push;
                        if (Vector3.Dot(body.velocity, normal) < 0)
                            body.velocity = body.velocity - normal * Vector3.Dot(body.velocity, normal);
                        bounds[a] = a.Bounds();
                    }
                }
            }
            // Pairs that part send no OnCollisionExit or OnTriggerExit, and lasting contacts send
            // no Stay message here, unlike Unity.
            touching = now;
            foreach (var (a, b, normal) in events)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.gameObject, "OnTriggerEnter", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { normal = normal } } });
                    Engine.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = new[] { new ContactPoint { normal = -normal } } });
                }
            }
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in Active())
            {
                var (min, max) = c.Bounds();
                float near = 0, far = best;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
                    float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                    float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                    float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                    if (Math.Abs(d) < 1e-9) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                // A ray starting inside a box hits it at distance 0 here, whereas Unity's Raycast
                // does not detect a collider that contains its origin.
                if (miss || near > best) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>A perspective camera looking along its transform's forward (z) axis.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// Whether the camera is enabled is not checked here; Unity's Camera.main returns only an
        /// enabled one.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        Vector3 Direction(Vector3 screen)
        {
            float tan = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            float aspect = Screen.width / (float)Screen.height;
            float nx = (screen.x / Screen.width) * 2 - 1, ny = (screen.y / Screen.height) * 2 - 1;
            return new Vector3(nx * tan * aspect, ny * tan, 1);
        }

        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * Direction(position));

        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * (Direction(position) * position.z);
    }
}
