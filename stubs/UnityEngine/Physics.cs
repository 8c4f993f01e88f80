// Stand-in for Unity's physics (Rigidbody, colliders, joints, WheelCollider, Collision, Physics queries): plain state, no simulation; rays hit only what the host's Physics.HitTest reports.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f, maxAngularVelocity = 7f;
        public bool isKinematic, useGravity = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        /// <summary>
        /// centerOfMass starts at zero, the transform's origin, in this stub; Unity computes it
        /// from the attached colliders unless a script sets it.
        /// </summary>
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        // A force changes the velocity at once by what one physics step would give it; frozen axes keep theirs.
        Vector3 Change(Vector3 f, ForceMode m) => m == ForceMode.Force ? f / mass * Time.fixedDeltaTime : m == ForceMode.Acceleration ? f * Time.fixedDeltaTime : m == ForceMode.Impulse ? f / mass : f;
        Vector3 Free(Vector3 v, int shift) => new Vector3(((int)constraints >> shift & 1) != 0 ? 0f : v.x, ((int)constraints >> (shift + 1) & 1) != 0 ? 0f : v.y, ((int)constraints >> (shift + 2) & 1) != 0 ? 0f : v.z);
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Free(Change(force, mode), 1); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        /// <summary>
        /// In Force and Impulse modes, torque here is divided by mass, unlike Unity, which divides
        /// it by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity = Vector3.ClampMagnitude(angularVelocity + Free(Change(torque, mode), 4), maxAngularVelocity); }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var d = worldCenterOfMass - (position - Vector3.up * upwardsModifier); float dist = d.magnitude;
            if (radius > 0f && dist > radius) return;
            AddForce((dist > 0f ? d / dist : Vector3.up) * force * (radius > 0f ? 1f - dist / radius : 1f), mode);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class MeshCollider : Collider { public bool convex; }

    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, suspensionDistance = 0.3f, steerAngle;
        Quaternion Steered => transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        // Rolling without slip at the attached body's speed along the wheel's heading.
        public float rpm { get { var rb = attachedRigidbody; return rb == null ? 0f : Vector3.Dot(rb.velocity, Steered * Vector3.forward) / (2f * Mathf.PI * radius) * 60f; } }
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.TransformPoint(center); quat = Steered; }
    }

    public struct JointLimits { public float min, max; }
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = float.PositiveInfinity;
    }
    public class HingeJoint : Joint { public JointLimits limits; }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider) { this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
    }

    // Built by whoever reports a contact (the host) and passed to OnCollisionEnter.
    public class Collision
    {
        public Collision(Collider collider, Vector3 relativeVelocity, Vector3 impulse = default(Vector3), params ContactPoint[] contacts)
        {
            this.collider = collider; this.relativeVelocity = relativeVelocity; this.impulse = impulse; this.contacts = contacts ?? new ContactPoint[0];
        }
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public Vector3 impulse { get; }
        public ContactPoint[] contacts { get; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
        public GameObject gameObject => transform != null ? transform.gameObject : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        // The host's world for rays: given a ray and its length, the nearest hit or null. Unset, rays hit nothing.
        public static Func<Ray, float, RaycastHit?> HitTest;
        static readonly HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var h = HitTest != null ? HitTest(ray, maxDistance) : null;
            hitInfo = h ?? default(RaycastHit);
            // A reported hit with no collider passes any layer mask here; hits in Unity always
            // carry a collider.
            return h.HasValue && h.Value.distance <= maxDistance && (h.Value.collider == null || (layerMask & (1 << h.Value.collider.gameObject.layer)) != 0);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        // Ignored pairs are kept for whoever reports contacts (GetIgnoreCollision).
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            var k = new KeyValuePair<Collider, Collider>(a, b); var r = new KeyValuePair<Collider, Collider>(b, a);
            if (ignore) { ignored.Add(k); ignored.Add(r); } else { ignored.Remove(k); ignored.Remove(r); }
        }
        public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains(new KeyValuePair<Collider, Collider>(a, b));
    }
}
