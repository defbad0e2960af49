// Stand-in for Unity's physics API: Rigidbody, colliders, Collision and Physics.SphereCast. Bodies move
// only when code sets them; the host reports contacts and triggers. SphereCast computes its hit
// against the sphere and box colliders in the scene.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;
        public float maxAngularVelocity = 7f;
        public float mass = 1f;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>Applied at the body's own position, so no torque; an impulse changes the velocity by force / mass.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            velocity += force / mass * (mode == ForceMode.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    public sealed class PhysicMaterial : Object { }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        /// <summary>The distance a sphere travels along the ray before touching this collider, or null.</summary>
        internal abstract float? Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, out Vector3 normal);
    }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override float? Cast(Vector3 origin, Vector3 direction, float castRadius, float maxDistance, out Vector3 normal)
        {
            normal = Vector3.zero;
            var scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z))) + castRadius;
            var toCentre = transform.TransformPoint(center) - origin;
            if (toCentre.sqrMagnitude <= r * r) return null;
            float along = Vector3.Dot(toCentre, direction);
            float squaredMiss = toCentre.sqrMagnitude - along * along;
            if (along < 0 || squaredMiss > r * r) return null;
            float t = along - (float)Math.Sqrt(r * r - squaredMiss);
            if (t > maxDistance) return null;
            normal = (origin + direction * t - transform.TransformPoint(center)).normalized;
            return t;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>Sphere tracing against the exact distance to the box grown by the radius.</summary>
        internal override float? Cast(Vector3 origin, Vector3 direction, float castRadius, float maxDistance, out Vector3 normal)
        {
            normal = Vector3.zero;
            var rotation = transform.rotation;
            var inverse = Quaternion.Inverse(rotation);
            var half = Vector3.Scale(size, transform.lossyScale) / 2f;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            var start = inverse * (origin - transform.TransformPoint(center));
            var dir = inverse * direction;
            if (Distance(start, half) <= castRadius) return null;
            float t = 0;
            for (int i = 0; i < 1000 && t <= maxDistance; i++)
            {
                var p = start + dir * t;
                float d = Distance(p, half) - castRadius;
                if (d < 1e-5f)
                {
                    normal = rotation * Normal(p, half);
                    return t;
                }
                t += d;
            }
            return null;
        }

        static float Distance(Vector3 p, Vector3 half)
        {
            var q = new Vector3(Math.Abs(p.x) - half.x, Math.Abs(p.y) - half.y, Math.Abs(p.z) - half.z);
            var outside = new Vector3(Math.Max(q.x, 0), Math.Max(q.y, 0), Math.Max(q.z, 0));
            return outside.magnitude + Math.Min(Math.Max(q.x, Math.Max(q.y, q.z)), 0);
        }

        static Vector3 Normal(Vector3 p, Vector3 half)
        {
            var q = new Vector3(Math.Abs(p.x) - half.x, Math.Abs(p.y) - half.y, Math.Abs(p.z) - half.z);
            var n = new Vector3(Math.Sign(p.x) * Math.Max(q.x, 0), Math.Sign(p.y) * Math.Max(q.y, 0), Math.Sign(p.z) * Math.Max(q.z, 0));
            if (n.sqrMagnitude > 1e-12f) return n.normalized;
            if (q.x >= q.y && q.x >= q.z) return new Vector3(Math.Sign(p.x), 0, 0);
            return q.y >= q.z ? new Vector3(0, Math.Sign(p.y), 0) : new Vector3(0, 0, Math.Sign(p.z));
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }

        /// <summary>For the host, which reports contacts as the physics engine would.</summary>
        public Collision(Collider collider, Vector3 relativeVelocity)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }
    }

    public struct Ray
    {
        Vector3 directionValue;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            directionValue = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => directionValue; set => directionValue = value.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        /// <summary>
        /// This is always the collider's own transform; Unity gives the transform of the attached
        /// Rigidbody when the collider has one.
        /// </summary>
        public Transform transform => collider?.transform;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled, solid collider of an active object on a layer in the mask that a sphere
        /// moving along the ray touches; colliders it already overlaps at the start are skipped.
        /// </summary>
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (var collider in EngineHost.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.GetComponents<Collider>()))
            {
                // Triggers are always skipped here; Unity hits triggers by default, because
                // Physics.queriesHitTriggers starts as true.
                if (!collider.enabled || collider.isTrigger) continue;
                var t = collider.Cast(ray.origin, ray.direction, radius, maxDistance, out var normal);
                if (t == null || t.Value >= best) continue;
                best = t.Value;
                hitInfo = new RaycastHit { collider = collider, distance = t.Value, normal = normal, point = ray.origin + ray.direction * t.Value - normal * radius };
            }
            return hitInfo.collider != null;
        }
    }
}
