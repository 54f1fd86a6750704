// Stand-in for Unity's 2D physics and camera view, written for the scripts in src/: bodies fall
// and move, solid colliders are pushed out of static ones, colliders act as axis-aligned boxes,
// trigger and collision messages are sent by name, and renderers are told when they enter or
// leave the MainCamera's view. A body pushed up out of a static collider rests on it, and that
// step friction 0.4 (Unity's default physics material) takes 0.4 x 9.81 x gravityScale x step
// off its x speed, down to 0 and never past it.
using System.Collections.Generic;
using System.Linq;
using Cinemachine;

namespace UnityEngine {
    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float gravityScale = 1f, mass = 1f, angularVelocity;
        public bool freezeRotation;
        bool asleep;

        /// <summary>Δv = F / m × step.</summary>
        public void AddForce(Vector2 force) => velocity += force * (Host.Step / mass);
        /// <summary>Turns about z, in degrees per second, unless rotation is frozen.</summary>
        public void AddTorque(float torque) {
            // Torque is divided by mass here, unlike Unity, which divides it by the body's
            // rotational inertia.
            if (!freezeRotation) angularVelocity += torque / mass * Host.Step * 57.29578f;
        }
        /// <summary>
        /// Bodies here sleep only through Sleep and wake only through WakeUp, unlike Unity, which
        /// puts bodies to sleep by itself and wakes them on contact.
        /// </summary>
        public bool IsSleeping() => asleep;
        public bool IsAwake() => !asleep;
        public void Sleep() => asleep = true;
        public void WakeUp() => asleep = false;
    }

    public abstract class Collider2D : Behaviour {
        public bool isTrigger;
        internal abstract (Vector2 min, Vector2 max) Box();

        /// <summary>The body on this object or its nearest parent.</summary>
        internal Rigidbody2D Body {
            get {
                for (var t = transform; t != null; t = t.parent) {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1), offset;
        internal override (Vector2, Vector2) Box() {
            Vector2 c = transform.position + transform.rotation * (Vector3)offset;
            return (c - size * 0.5f, c + size * 0.5f);
        }
    }

    public class EdgeCollider2D : Collider2D {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override (Vector2, Vector2) Box() {
            var world = points.Select(p => (Vector2)(transform.position + transform.rotation * (Vector3)p)).ToList();
            return (new Vector2(world.Min(p => p.x), world.Min(p => p.y)), new Vector2(world.Max(p => p.x), world.Max(p => p.y)));
        }
    }

    public static class Physics {
        /// <summary>3D physics, which the stand-in has none of.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
    }

    public static class Physics2D {
        static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() {
            triggers.Clear();
            contacts.Clear();
        }

        static List<T> Live<T>() where T : Component =>
            Host.components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset
                && (!(c is Behaviour b) || b.enabled)).ToList();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Live<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Touches(c.Box(), point, radius)).ToArray();

        static bool Touches((Vector2 min, Vector2 max) b, Vector2 p, float radius) {
            float dx = System.Math.Max(b.min.x - p.x, System.Math.Max(0, p.x - b.max.x));
            float dy = System.Math.Max(b.min.y - p.y, System.Math.Max(0, p.y - b.max.y));
            return dx * dx + dy * dy <= radius * radius;
        }

        static bool Overlap((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b, bool touching) => touching
            ? a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y
            : a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

        /// <summary>One fixed step.</summary>
        internal static void Simulate() {
            var bodies = Live<Rigidbody2D>().Where(rb => rb.IsAwake()).ToList();
            foreach (var rb in bodies) {
                rb.velocity.y -= 9.81f * rb.gravityScale * Host.Step;
                var t = rb.transform;
                t.position = t.position + (Vector3)(rb.velocity * Host.Step);
                if (rb.freezeRotation) rb.angularVelocity = 0;
                else if (rb.angularVelocity != 0) t.rotation = Quaternion.Euler(0, 0, rb.angularVelocity * Host.Step) * t.rotation;
            }

            var colliders = Live<Collider2D>();
            var bodyOf = colliders.ToDictionary(c => c, c => c.Body);
            var solids = colliders.Where(c => !c.isTrigger && bodyOf[c] == null).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            var resting = new HashSet<Rigidbody2D>();
            // Only bodies against static colliders are resolved, so two bodies pass through each
            // other, unlike Unity, which pushes them apart.
            foreach (var c in colliders.Where(c => !c.isTrigger && bodyOf[c] != null && bodyOf[c].IsAwake()))
                foreach (var s in solids) {
                    var a = c.Box();
                    var b = s.Box();
                    if (!Overlap(a, b, false)) continue;
                    var rb = bodyOf[c];
                    float dx = System.Math.Min(a.max.x - b.min.x, b.max.x - a.min.x);
                    float dy = System.Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
                    if (dx < dy) {
                        float sign = a.min.x + a.max.x < b.min.x + b.max.x ? -1 : 1;
                        rb.transform.position += new Vector3(sign * dx, 0);
                        if (rb.velocity.x * sign < 0) rb.velocity.x = 0;
                    }
                    else {
                        float sign = a.min.y + a.max.y < b.min.y + b.max.y ? -1 : 1;
                        rb.transform.position += new Vector3(0, sign * dy);
                        if (rb.velocity.y * sign < 0) rb.velocity.y = 0;
                        if (sign > 0) resting.Add(rb);
                    }
                    touching.Add((c, s));
                }
            foreach (var rb in resting) {
                float friction = 0.4f * 9.81f * rb.gravityScale * Host.Step;
                rb.velocity.x = System.Math.Sign(rb.velocity.x) * System.Math.Max(0, System.Math.Abs(rb.velocity.x) - friction);
            }
            // Only OnCollisionEnter2D is sent, with no collision argument, unlike Unity, which
            // also sends OnCollisionStay2D and OnCollisionExit2D and passes a Collision2D.
            foreach (var (c, s) in touching.Where(p => !contacts.Contains(p)).ToList()) {
                Host.Send(c.gameObject, "OnCollisionEnter2D", null);
                Host.Send(s.gameObject, "OnCollisionEnter2D", null);
            }
            contacts = touching;

            var overlapping = new HashSet<(Collider2D, Collider2D)>();
            var boxes = colliders.ToDictionary(c => c, c => c.Box());
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = bodyOf[a], rb = bodyOf[b];
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && Overlap(boxes[a], boxes[b], true))
                        overlapping.Add((a, b));
                }
            foreach (var (a, b) in overlapping) {
                string message = triggers.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Host.Send(a.gameObject, message, b);
                Host.Send(b.gameObject, message, a);
            }
            foreach (var (a, b) in triggers.Where(p => !overlapping.Contains(p))) {
                Host.Send(a.gameObject, "OnTriggerExit2D", b);
                Host.Send(b.gameObject, "OnTriggerExit2D", a);
            }
            triggers = overlapping;
        }
    }

    /// <summary>What the MainCamera sees: OrthographicSize up and down, 16/9 of that sideways.</summary>
    internal static class View {
        static readonly HashSet<Renderer> seen = new HashSet<Renderer>();

        internal static void Render() {
            var cam = GameObject.FindGameObjectWithTag("MainCamera");
            if (cam == null) return;
            var vcam = Host.components.OfType<CinemachineVirtualCamera>().FirstOrDefault(v => !v.destroyed && v.gameObject.activeInHierarchy);
            float size = 5f;
            if (vcam != null) {
                size = vcam.m_Lens.OrthographicSize;
                var dolly = vcam.GetComponent<CinemachineTrackedDolly>();
                if (dolly != null && dolly.m_AutoDolly.m_Enabled && vcam.Follow != null)
                    cam.transform.position = new Vector3(vcam.Follow.position.x, cam.transform.position.y, cam.transform.position.z);
            }
            Vector2 c = cam.transform.position, half = new Vector2(size * 16f / 9f, size);
            seen.RemoveWhere(r => r.destroyed);
            foreach (var r in Host.components.OfType<Renderer>().Where(r => r.enabled && r.gameObject.activeInHierarchy && !r.gameObject.IsAsset).ToList()) {
                if (r.destroyed) continue;
                Vector2 p = r.transform.position, rHalf = (r is SpriteRenderer s ? s.size : new Vector2(1, 1)) * 0.5f;
                bool visible = System.Math.Abs(p.x - c.x) <= half.x + rHalf.x && System.Math.Abs(p.y - c.y) <= half.y + rHalf.y;
                if (visible == seen.Contains(r)) continue;
                if (visible) seen.Add(r);
                else seen.Remove(r);
                Host.Send(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }

        internal static void Clear() => seen.Clear();
    }
}
