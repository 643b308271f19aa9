// Stand-in for Unity's physics (Rigidbody, colliders, contacts, raycasts), plain as the game
// scripts need it: no gravity and no collision response, bodies pass through one another.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        internal bool m_Sleeping;

        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        /// <summary>Velocity grows by force / mass over the step; wakes the body.</summary>
        public void AddForce(Vector3 force)
        {
            m_Sleeping = false;
            velocity += force / mass * Time.deltaTime;
        }

        /// <summary>No motion and no contacts until a force or a touch wakes it.</summary>
        public void Sleep() => m_Sleeping = true;
        /// <summary>
        /// Moves the transform at once, unlike Unity, which moves the body during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>A collider without its own Rigidbody belongs to the nearest one above it.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body) return body;
                }
                return null;
            }
        }

        internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);
    }

    /// <summary>Axis-aligned: the centre and size are scaled by the object, its rotation is ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 c = transform.TransformPoint(center), s = Vector3.Scale(size, transform.lossyScale);
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2f;
            return (c - half, c + half);
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        internal Collision(Collider other) { collider = other; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(int, int)> s_Contacts = new HashSet<(int, int)>();

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray.origin, ray.direction, Mathf.Infinity);

        /// <summary>Every collider the ray enters from outside, nearest first, triggers included.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                var (min, max) = collider.Bounds();
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float o = Get(origin, axis), d = Get(direction, axis), lo = Get(min, axis), hi = Get(max, axis);
                    if (Math.Abs(d) < 1e-9f)
                    {
                        if (o < lo || o > hi) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter >= 0f && enter <= exit && enter <= maxDistance)
                    hits.Add(new RaycastHit { collider = collider, point = origin + direction * enter, distance = enter });
            }
            // Sorted by distance here, unlike Unity, whose RaycastAll gives hits in no guaranteed
            // order.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        /// <summary>Moves awake bodies, then sends the contact messages of overlapping pairs.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.m_Sleeping) body.transform.position += body.velocity * dt;
            }
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var bounds = colliders.Select(c => c.Bounds()).ToArray();
            var touching = new HashSet<(int, int)>();
            var contacts = new List<(Collider, Collider, bool)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Rigidbody a = bodies[i], b = bodies[j];
                    bool awakeA = a != null && !a.m_Sleeping, awakeB = b != null && !b.m_Sleeping;
                    if ((!awakeA && !awakeB) || a == b || !Overlap(bounds[i], bounds[j])) continue;
                    if (a != null) a.m_Sleeping = false;
                    if (b != null) b.m_Sleeping = false;
                    var key = (colliders[i].m_Id, colliders[j].m_Id);
                    touching.Add(key);
                    contacts.Add((colliders[i], colliders[j], !s_Contacts.Contains(key)));
                }
            }
            s_Contacts = touching;
            foreach (var (a, b, first) in contacts)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    if (first)
                    {
                        Deliver(a, "OnTriggerEnter", b);
                        Deliver(b, "OnTriggerEnter", a);
                    }
                    Deliver(a, "OnTriggerStay", b);
                    Deliver(b, "OnTriggerStay", a);
                }
                else if (first)
                {
                    Deliver(a, "OnCollisionEnter", new Collision(b));
                    Deliver(b, "OnCollisionEnter", new Collision(a));
                }
            }
        }

        /// <summary>To the collider's object and, if different, its Rigidbody's object.</summary>
        static void Deliver(Collider self, string message, object argument)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            GameObject own = self.gameObject, body = self.attachedRigidbody?.gameObject;
            foreach (MonoBehaviour b in own.GetComponents<MonoBehaviour>()) Engine.Send(b, message, argument);
            if (body != null && body != own)
            {
                foreach (MonoBehaviour b in body.GetComponents<MonoBehaviour>()) Engine.Send(b, message, argument);
            }
        }
    }
}
