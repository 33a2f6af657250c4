// Stand-in for UnityEngine physics (the engine is not here): Physics.Raycast against the enabled Box/Sphere colliders
// of active scene objects (real ray maths, nearest hit first), Physics.gravity, Collider, BoxCollider,
// SphereCollider, RaycastHit. Rigidbody keeps its fields; forces only add to its velocities (nothing is simulated).
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static Physics() { EngineLoop.Resetting += () => gravity = new Vector3(0f, -9.81f, 0f); }

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, out _);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.RaycastLocal(origin, dir, out float dist, out Vector3 normal) && dist <= maxDistance && (!found || dist < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = dist, point = origin + dir * dist, normal = normal };
                }
            }
            return found;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public abstract Bounds bounds { get; }
        // Ray from outside the shape (dir normalized, world space): distance, and the world normal of the face hit.
        internal abstract bool RaycastLocal(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal);
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !RaycastLocal(ray.origin, ray.direction, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d), normal = n };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 e = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }

        internal override bool RaycastLocal(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            // Into the box's local space (the map is affine, so the ray parameter stays the world distance).
            Vector3 o = transform.InverseTransformPoint(origin);
            Vector3 d = transform.InverseTransformPoint(origin + dir) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
                if (t1 > tNear) { tNear = t1; axis = i; sign = s; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (axis < 0 || tNear < 0f) return false; // starts inside (or behind): Unity reports no hit
            Vector3 ln = Vector3.zero;
            ln[axis] = sign;
            normal = transform.TransformDirection(ln).normalized;
            if (Vector3.Dot(normal, dir) > 0f) normal = -normal;
            distance = tNear;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (WorldRadius * 2f));

        internal override bool RaycastLocal(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 c = transform.TransformPoint(center), m = origin - c;
            float r = WorldRadius, b = Vector3.Dot(m, dir), cc = m.sqrMagnitude - r * r;
            if (cc <= 0f || b > 0f) return false; // starts inside, or points away
            float disc = b * b - cc;
            if (disc < 0f) return false;
            distance = -b - (float)Math.Sqrt(disc);
            normal = (origin + dir * distance - c).normalized;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool isKinematic, useGravity = true;

        // A force applied for one physics step (ForceMode.Force); kinematic bodies take no forces.
        public void AddForce(Vector3 force)
        {
            // Velocity changes at once here; in Unity an added force is stored and applied during
            // the next physics step, so velocity read straight after AddForce is still unchanged
            // there.
            if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime;
        }
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            if (isKinematic) return;
            AddForce(force);
            // Torque is divided by mass here, where Unity divides it by the body's inertia tensor.
            angularVelocity += Vector3.Cross(position - transform.position, force) / mass * Time.fixedDeltaTime;
        }
    }
}
