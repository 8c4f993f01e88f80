// Stand-in for Unity's physics (Rigidbody, colliders, joints, WheelCollider, Collision, Physics queries): plain state, no simulation; rays hit only what the host's Physics.HitTest reports.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool isKinematic, useGravity = true, detectCollisions = true;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        bool sleeping;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
        public void MovePosition(Vector3 p) { position = p; }
        public void MoveRotation(Quaternion q) { rotation = q; }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() => sleeping;

        // A force changes the velocity at once by what one physics step would give it.
        Vector3 Change(Vector3 f, ForceMode m) => m == ForceMode.Force ? f / mass * Time.fixedDeltaTime : m == ForceMode.Acceleration ? f * Time.fixedDeltaTime : m == ForceMode.Impulse ? f / mass : f;
        Vector3 Free(Vector3 v, int shift) => new Vector3(((int)constraints >> shift & 1) != 0 ? 0f : v.x, ((int)constraints >> (shift + 1) & 1) != 0 ? 0f : v.y, ((int)constraints >> (shift + 2) & 1) != 0 ? 0f : v.z);
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (isKinematic) return; sleeping = false; velocity += Free(Change(force, mode), 1); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            sleeping = false;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + Free(Change(torque, mode), 4), maxAngularVelocity);
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode); }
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
        public PhysicMaterial sharedMaterial;
        public PhysicMaterial material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
    public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }
    public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }

    public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct JointLimits { public float min, max, bounciness; }
    public struct WheelHit
    {
        public Vector3 point, normal, forwardDir, sidewaysDir;
        public float force, forwardSlip, sidewaysSlip;
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, suspensionDistance = 0.3f, mass = 20f, wheelDampingRate = 0.25f, forceAppPointDistance;
        public float steerAngle, motorTorque, brakeTorque;
        public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
        Quaternion Steered => transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        // Rolling without slip at the attached body's speed along the wheel's heading.
        public float rpm { get { var rb = attachedRigidbody; return rb == null ? 0f : Vector3.Dot(rb.velocity, Steered * Vector3.forward) / (2f * Mathf.PI * radius) * 60f; } }
        public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.TransformPoint(center); quat = Steered; }
        public bool GetGroundHit(out WheelHit hit)
        {
            RaycastHit r; hit = default(WheelHit);
            if (!Physics.Raycast(transform.TransformPoint(center), -transform.up, out r, suspensionDistance + radius)) return false;
            hit = new WheelHit { point = r.point, normal = r.normal, collider = r.collider, forwardDir = Steered * Vector3.forward, sidewaysDir = Steered * Vector3.right, force = (attachedRigidbody != null ? attachedRigidbody.mass : mass) * -Physics.gravity.y };
            return true;
        }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
        public Vector3 anchor, connectedAnchor, axis = Vector3.right;
        public bool enableCollision, autoConfigureConnectedAnchor = true;
    }
    public class HingeJoint : Joint
    {
        public JointLimits limits;
        public JointSpring spring;
        public bool useLimits, useSpring;
    }
    public class FixedJoint : Joint { }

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
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation = 0f) { this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider; this.separation = separation; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        public float separation { get; }
    }

    // Built by whoever reports a contact (the host) and passed to OnCollisionEnter/Stay/Exit.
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
        public int contactCount => contacts.Length;
        public ContactPoint GetContact(int index) => contacts[index];
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
        public GameObject gameObject => transform != null ? transform.gameObject : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        // The host's world for rays: given a ray and its length, the nearest hit or null. Unset, rays hit nothing.
        public static Func<Ray, float, RaycastHit?> HitTest;
        static readonly HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            var h = HitTest != null ? HitTest(ray, maxDistance) : null;
            hitInfo = h ?? default(RaycastHit);
            return h.HasValue && h.Value.distance <= maxDistance && (h.Value.collider == null || (layerMask & (1 << h.Value.collider.gameObject.layer)) != 0);
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask, q); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask, q); }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            var k = new KeyValuePair<Collider, Collider>(a, b); var r = new KeyValuePair<Collider, Collider>(b, a);
            if (ignore) { ignored.Add(k); ignored.Add(r); } else { ignored.Remove(k); ignored.Remove(r); }
        }
        public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains(new KeyValuePair<Collider, Collider>(a, b));
    }
}
