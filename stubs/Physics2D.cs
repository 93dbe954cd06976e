// Stand-in for the Unity engine: a plain 2D physics of boxes. Bodies fall and move by their velocity,
// are pushed out of solid boxes that have no body, and touching pairs get their Stay messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum ForceMode2D { Force, Impulse }

    public struct LayerMask {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D {
        public Collider2D collider;
        public Vector2 point, normal;
    }

    public class Collision2D {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;
        public float angularVelocity, mass = 1;
        public bool isKinematic;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1) / mass;
        /// <summary>Off-centre forces also turn the body, in degrees per second.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) {
            AddForce(force);
            Vector2 arm = position - (Vector2)transform.position;
            AddTorque((arm.x * force.y - arm.y * force.x) * 180 / (float)Math.PI);
        }
        /// <summary>
        /// Divides by mass, unlike Unity, which divides torque by the body's rotational inertia.
        /// </summary>
        public void AddTorque(float torque) => angularVelocity += torque * Time.fixedDeltaTime / mass;
    }

    public class Collider2D : Behaviour {
        public bool isTrigger;
        internal virtual (float x0, float y0, float x1, float y1) Box() => default;
    }

    /// <summary>An axis-aligned box: the transform's position plus offset, its size times the world scale.</summary>
    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1), offset;
        /// <summary>
        /// The box ignores rotation and its offset is not scaled, unlike Unity, whose box turns
        /// with the transform and scales its offset.
        /// </summary>
        internal override (float x0, float y0, float x1, float y1) Box() {
            Vector3 p = transform.position, s = transform.lossyScale;
            float w = size.x * Math.Abs(s.x) / 2, h = size.y * Math.Abs(s.y) / 2, x = p.x + offset.x, y = p.y + offset.y;
            return (x - w, y - h, x + w, y + h);
        }
    }

    public static class Physics2D {
        const float Touch = 1e-4f;

        static IEnumerable<Collider2D> Colliders(int mask) =>
            Host.All<Collider2D>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);

        static bool Overlap((float x0, float y0, float x1, float y1) a, (float x0, float y0, float x1, float y1) b) =>
            a.x0 <= b.x1 + Touch && b.x0 <= a.x1 + Touch && a.y0 <= b.y1 + Touch && b.y0 <= a.y1 + Touch;

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask) {
            var area = (Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y), Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            return Colliders(layerMask).FirstOrDefault(c => Overlap(c.Box(), area));
        }

        /// <summary>The nearest box the ray meets within distance; a ray starting inside a box hits it at the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) {
            // The direction is not normalized, so distance and the hit point scale with its
            // length, unlike Unity, which measures distance in world units along a normalized
            // direction.
            RaycastHit2D best = default;
            float bestT = float.MaxValue;
            foreach (Collider2D c in Colliders(layerMask)) {
                var b = c.Box();
                float near = float.MinValue, far = float.MaxValue;
                Vector2 normal = direction * -1;
                bool miss = false;
                foreach (var (o, d, lo, hi, axis) in new[] { (origin.x, direction.x, b.x0, b.x1, new Vector2(1, 0)), (origin.y, direction.y, b.y0, b.y1, new Vector2(0, 1)) }) {
                    if (Math.Abs(d) < 1e-9f) {
                        miss |= o < lo || o > hi;
                        continue;
                    }
                    float t0 = (lo - o) / d, t1 = (hi - o) / d;
                    if (Math.Min(t0, t1) > near) {
                        near = Math.Min(t0, t1);
                        normal = axis * (d > 0 ? -1 : 1);
                    }
                    far = Math.Min(far, Math.Max(t0, t1));
                }
                if (miss || far < near || far < 0)
                    continue;
                if (near < 0) {
                    near = 0;
                    normal = direction * -1;
                }
                if (near <= distance && near < bestT) {
                    bestT = near;
                    best = new RaycastHit2D { collider = c, point = origin + direction * near, normal = normal };
                }
            }
            return best;
        }

        internal static void Step() {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> colliders = Host.All<Collider2D>().Where(c => c.enabled).ToList();
            // Only colliders without a Rigidbody2D push bodies out, so two bodies pass through
            // each other, unlike Unity, which also resolves body against body.
            List<Collider2D> walls = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
            foreach (Rigidbody2D rb in Host.All<Rigidbody2D>().Where(rb => !rb.isKinematic).ToList()) {
                rb.velocity += new Vector2(0, -9.81f) * dt;
                Transform t = rb.transform;
                t.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0)
                    t.rotation = Quaternion.Euler(0, 0, t.rotation.z + rb.angularVelocity * dt);
                foreach (Collider2D own in colliders.Where(c => c.gameObject == rb.gameObject && !c.isTrigger))
                    foreach (Collider2D wall in walls) {
                        var a = own.Box();
                        var b = wall.Box();
                        float dx = Math.Min(a.x1, b.x1) - Math.Max(a.x0, b.x0), dy = Math.Min(a.y1, b.y1) - Math.Max(a.y0, b.y0);
                        if (dx <= 0 || dy <= 0)
                            continue;
                        if (dx < dy) {
                            t.position += new Vector3(a.x0 + a.x1 < b.x0 + b.x1 ? -dx : dx, 0, 0);
                            rb.velocity.x = 0;
                        } else {
                            t.position += new Vector3(0, a.y0 + a.y1 < b.y0 + b.y1 ? -dy : dy, 0);
                            rb.velocity.y = 0;
                        }
                    }
            }
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null || !Overlap(a.Box(), b.Box()))
                        continue;
                    // Only Stay messages are sent, on every step, with no Enter or Exit, unlike
                    // Unity.
                    if (a.isTrigger || b.isTrigger) {
                        Host.SendAll(a.gameObject, "OnTriggerStay2D", b);
                        Host.SendAll(b.gameObject, "OnTriggerStay2D", a);
                    } else {
                        Host.SendAll(a.gameObject, "OnCollisionStay2D", new Collision2D { gameObject = b.gameObject });
                        Host.SendAll(b.gameObject, "OnCollisionStay2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
        }
    }
}
