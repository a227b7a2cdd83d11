// Stand-in for the Unity engine: plain 2D physics (bodies under gravity and forces, axis-aligned boxes and
// circles, raycasts, contact messages, push-out without bounce or friction), layers, and the 3D Rigidbody's spin.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "player", "enemy", "wall" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        /// <summary>
        /// Never applied to spin in this stub, whereas Unity slows angular velocity by it.
        /// </summary>
        public float angularDrag = 0.05f;
        public float gravityScale = 1;
        public bool isKinematic;
        public Vector2 centerOfMass;
        internal Vector2 force;
        internal float torque;

        public float rotation
        {
            get => transform.rotation.angle;
            set => transform.rotation = Quaternion.Euler(0, 0, value);
        }

        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal Vector2 Center => transform.position;
        internal Vector2 Scale => new Vector2(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Half => new Vector2(size.x * Scale.x / 2, size.y * Scale.y / 2);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float Radius => radius * Math.Max(Scale.x, Scale.y);
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor, connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public bool autoConfigureDistance = true;
    }

    public class SpringJoint2D : AnchoredJoint2D { }

    public struct RaycastHit2D
    {
        public Vector2 point, normal;
        public float distance;
        public Collider2D collider;
        public Rigidbody2D rigidbody;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public Vector2 relativeVelocity { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            gravity = new Vector2(0, -9.81f);
            touching.Clear();
        }

        static List<Collider2D> Colliders() => Host.Live<Collider2D>().Where(c => c.enabled).ToList();

        static bool Dynamic(Rigidbody2D b) => b != null && !b.isKinematic;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0 || dir == Vector2.zero) continue;
                if (Cast(c, origin, dir, out float d, out Vector2 n) && d <= distance)
                    hits.Add(new RaycastHit2D { point = origin + dir * d, normal = n, distance = d, collider = c, rigidbody = c.attachedRigidbody });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Where a ray first meets a collider; a ray that starts inside meets it at once.</summary>
        static bool Cast(Collider2D c, Vector2 o, Vector2 dir, out float dist, out Vector2 normal)
        {
            dist = 0;
            normal = -dir;
            if (c is CircleCollider2D circle)
            {
                var m = o - c.Center;
                float r = circle.Radius, b = Vector2.Dot(m, dir), q = m.sqrMagnitude - r * r;
                if (q <= 0) return true;
                float disc = b * b - q;
                if (b > 0 || disc < 0) return false;
                dist = -b - (float)Math.Sqrt(disc);
                normal = (o + dir * dist - c.Center).normalized;
                return true;
            }
            var box = (BoxCollider2D)c;
            Vector2 min = c.Center - box.Half, max = c.Center + box.Half;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector2 n = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? dir.x : dir.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
                var an = axis == 0 ? new Vector2(-Math.Sign(da), 0) : new Vector2(0, -Math.Sign(da));
                if (Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); n = an; }
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < Math.Max(tmin, 0)) return false;
            if (tmin > 0) { dist = tmin; normal = n; }
            return true;
        }

        /// <summary>How far a must move along the normal (pointing from b to a) to leave b; false if apart.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                var d = a.Center - b.Center;
                depth = ca.Radius + cb.Radius - d.magnitude;
                normal = d.magnitude > 1e-5f ? d.normalized : new Vector2(0, 1);
                return depth > 0;
            }
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
            {
                var d = a.Center - b.Center;
                float ox = ba.Half.x + bb.Half.x - Math.Abs(d.x), oy = ba.Half.y + bb.Half.y - Math.Abs(d.y);
                if (ox <= 0 || oy <= 0) return false;
                if (ox < oy) { depth = ox; normal = new Vector2(d.x < 0 ? -1 : 1, 0); }
                else { depth = oy; normal = new Vector2(0, d.y < 0 ? -1 : 1); }
                return true;
            }
            bool flip = a is BoxCollider2D;
            var circle = (CircleCollider2D)(flip ? b : a);
            var rect = (BoxCollider2D)(flip ? a : b);
            Vector2 c = circle.Center, min = rect.Center - rect.Half, max = rect.Center + rect.Half;
            var closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            if (closest != c)
            {
                var d = c - closest;
                depth = circle.Radius - d.magnitude;
                normal = d.normalized;
            }
            else
            {
                float[] gaps = { c.x - min.x, max.x - c.x, c.y - min.y, max.y - c.y };
                int i = Array.IndexOf(gaps, gaps.Min());
                normal = new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, -1), new Vector2(0, 1) }[i];
                depth = circle.Radius + gaps[i];
            }
            if (flip) normal = -normal;
            return depth > 0;
        }

        /// <summary>The frame's physics step: bodies move, then contacts are found, resolved and reported.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var body in Host.Live<Rigidbody2D>())
            {
                if (!body.isKinematic)
                {
                    body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
                    // Torque is divided by mass here, not by the body's rotational inertia as in
                    // Unity.
                    body.angularVelocity += body.torque / body.mass * dt;
                }
                body.force = Vector2.zero;
                body.torque = 0;
                body.transform.position += (Vector3)(body.velocity * dt);
                if (body.angularVelocity != 0) body.rotation += body.angularVelocity * dt;
            }

            var colliders = Colliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<Action>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (ra == rb && ra != null || (trigger ? ra == null && rb == null : !Dynamic(ra) && !Dynamic(rb))) continue;
                    if (!Overlap(a, b, out Vector2 normal, out float depth)) continue;
                    var pair = (a, b);
                    now.Add(pair);
                    bool entered = !touching.Contains(pair);
                    if (trigger)
                    {
                        // Only OnTriggerEnter2D is sent; Unity also sends OnTriggerStay2D while
                        // the pair overlaps and OnTriggerExit2D when it separates.
                        if (entered) messages.Add(() => { Tell(a, b, "OnTriggerEnter2D", b); Tell(b, a, "OnTriggerEnter2D", a); });
                        continue;
                    }
                    var relative = (rb != null ? rb.velocity : Vector2.zero) - (ra != null ? ra.velocity : Vector2.zero);
                    var toA = new Collision2D { collider = b, rigidbody = rb, relativeVelocity = relative };
                    var toB = new Collision2D { collider = a, rigidbody = ra, relativeVelocity = -relative };
                    // No OnCollisionExit2D is sent when a pair separates, unlike Unity.
                    messages.Add(() =>
                    {
                        if (entered) { Tell(a, b, "OnCollisionEnter2D", toA); Tell(b, a, "OnCollisionEnter2D", toB); }
                        Tell(a, b, "OnCollisionStay2D", toA);
                        Tell(b, a, "OnCollisionStay2D", toB);
                    });
                    float share = Dynamic(ra) && Dynamic(rb) ? 0.5f : 1;
                    if (Dynamic(ra)) PushOut(ra, normal, depth * share);
                    if (Dynamic(rb)) PushOut(rb, -normal, depth * share);
                }
            }
            touching = now;
            foreach (var m in messages) m();
        }

        static void PushOut(Rigidbody2D body, Vector2 normal, float depth)
        {
            body.transform.position += (Vector3)(normal * depth);
            float into = Vector2.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= normal * into;
        }

        static void Tell(Collider2D self, Collider2D other, string message, object arg)
        {
            if (!self || !other) return;
            Host.Message(self.gameObject, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Host.Message(body.gameObject, message, arg);
        }

        /// <summary>Sends OnMouseUp to the object whose collider lies under the mouse.</summary>
        internal static void MouseUp()
        {
            var cam = Camera.main;
            if (cam == null) return;
            Vector2 p = cam.ScreenToWorldPoint(Input.mousePosition);
            var hit = Colliders().FirstOrDefault(c => c is CircleCollider2D circle
                ? (p - c.Center).magnitude <= circle.Radius
                : Math.Abs(p.x - c.Center.x) <= ((BoxCollider2D)c).Half.x && Math.Abs(p.y - c.Center.y) <= ((BoxCollider2D)c).Half.y);
            // Goes to the first collider found under the mouse at release, not the nearest; Unity
            // sends OnMouseUp to the collider the press started on, even if the mouse has left it.
            if (hit != null) Host.Message(hit.gameObject, "OnMouseUp", null);
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7;
        public Vector3 angularVelocity;

        /// <summary>
        /// The mode is ignored: each call adds the rotated torque times deltaTime straight to
        /// angularVelocity, with no mass or inertia, whereas Unity treats the four modes
        /// differently.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += transform.rotation * torque * Time.deltaTime;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }
}
