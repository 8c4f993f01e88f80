/*
 * Builds the samples scene: a camera, a sun, the effect picker, breakable crates with a player
 * that shoots at them, the shadow-projector movers, reorderable list data and a button back to the
 * menu. SamplePhysics gives these objects motion and collisions. Each fixed step moves every
 * moving, non-kinematic body along its velocity and sends OnCollisionEnter to a box the first time
 * the step crosses it. Its raycast hook returns the nearest box, or otherwise the ground plane.
 */
using System.Collections.Generic;
using System.Linq;
using JalleLix;
using UnityEngine;
using static Inspector;

/// <summary>
/// Scene 3 "Samples": the sample components shipped with the code. Test (effect picker and sun
/// slider), Demo2's label, the breakable demo (PlayerDemoBreakable, Projectile, crates under a
/// BreakableObjectManager), the Fast Shadow Projector samples and the Reorderable examples.
/// </summary>
public static class SceneSamples {
    public static void Build() {
        Obj("SamplePhysics", null, typeof(SamplePhysics));
        var cam = Obj("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        // The camera sits 14 back and 6 up, tilted 20 degrees down toward the crates near the
        // origin.
        cam.transform.position = new Vector3(0, 6, -14);
        cam.transform.rotation = Quaternion.Euler(20, 0, 0);
        var sun = Obj("Sun", null, typeof(Light)).GetComponent<Light>();
        sun.intensity = 0.8f;

        var test = Obj("Test", null, typeof(Test)).GetComponent<Test>();
        test.Sun = sun;
        // Each name becomes an asset with a ParticleSystem, kept in the same order; ToArray
        // creates all three right away.
        test.Prefabs = new[] { "Explosion", "Fireball", "Sparks" }.Select(n => Asset(n, null, typeof(ParticleSystem))).ToArray();
        Obj("Demo2", null, typeof(Demo2));

        var crates = Obj("Breakables", null, typeof(BreakableObjectManager)).GetComponent<BreakableObjectManager>();
        // Crates stand at x 0 and x 3; the player at (0, 1, -10) faces crate1 straight down +z.
        crates.BreakableObjects = new[] { Crate("crate1", crates.transform, 0), Crate("crate2", crates.transform, 3) };
        var player = Obj("Player", null, typeof(PlayerDemoBreakable)).GetComponent<PlayerDemoBreakable>();
        player.transform.position = new Vector3(0, 1, -10);
        player.crosshair = new Texture2D(4, 4) { name = "crosshair" };
        player.managerObject = crates.transform;
        // Gravity is switched off to match SamplePhysics, which moves bodies by velocity alone;
        // the 0.2 box gives half extents of 0.1 in Cross.
        var shot = Asset("Projectile", null, typeof(Rigidbody), typeof(BoxCollider), typeof(Projectile));
        shot.GetComponent<Rigidbody>().useGravity = false;
        shot.GetComponent<BoxCollider>().size = Vector3.one * 0.2f;
        player.projectile = shot.transform;

        var fsp = Obj("FSP_Samples", null).transform;
        var cube = Obj("Cube", fsp, typeof(Rigidbody), typeof(FSP_Samples.CubeMove));
        cube.transform.position = new Vector3(-6, 0.5f, 4);
        cube.GetComponent<Rigidbody>().useGravity = false;
        Obj("Floater", fsp, typeof(FSP_Samples.FloatAnimation)).transform.position = new Vector3(6, 2, 4);

        var nested = Obj("NestedExample", null, typeof(NestedExample)).GetComponent<NestedExample>();
        var child = new NestedExample.ExampleChild { nested = new NestedExample.NestedChildList() };
        child.nested.Add(new NestedExample.NestedChildCustomDrawer { myBool = true, myGameObject = cube });
        nested.list = new NestedExample.ExampleChildList();
        nested.list.Add(child);
        var surrogate = Obj("SurrogateTest", null, typeof(SurrogateTest)).GetComponent<SurrogateTest>();
        var objects = new SurrogateTest.MyClassArray();
        objects.Add(new SurrogateTest.MyClass { name = "crate1", gameObject = crates.BreakableObjects[0] });
        Set(surrogate, "myClassArray", objects);
        Set(surrogate, "objects", new[] { new SurrogateTest.MyClass { name = "sun", gameObject = sun.gameObject } });
        Runtime.RegisterResource("New ScriptableObject Example", ScriptableObject.CreateInstance<ScriptableObjectExample>());
        // TestStatic as a sample scene wires it: a button's click loads a scene by name.
        var loader = Obj("TestStatic", null, typeof(TestStatic)).GetComponent<TestStatic>();
        var canvas = Panel("Canvas", null, typeof(Canvas), typeof(UnityEngine.UI.GraphicRaycaster));
        Button("btnMenu", canvas, "MENU").onClick.AddListener(() => loader.LoadLevel("Menu"));
        HostSetup.Finish();
    }

    /// <summary>
    /// The crate is a box collider at (x, 1, 0) carrying BreakableV2, with child objects for the
    /// whole crate and for its pieces. The three pieces get local heights -0.3, 0 and 0.3.
    /// </summary>
    static GameObject Crate(string name, Transform parent, float x) {
        var crate = Obj(name, parent, typeof(BoxCollider));
        crate.transform.position = new Vector3(x, 1, 0);
        var b = crate.AddComponent<BreakableV2>();
        b.whole = Obj("whole", crate.transform);
        b.pieces = Obj("pieces", crate.transform);
        for (int i = 0; i < 3; i++) Obj("piece" + i, b.pieces.transform, typeof(Rigidbody)).transform.localPosition = new Vector3(0, 0.3f * i - 0.3f, 0);
        return crate;
    }
}

/// <summary>
/// The engine's physics for the samples scene: bodies move by their velocity (no gravity), a body
/// passing through a box collider sends OnCollisionEnter to the box once per touch, and rays hit
/// the boxes or the ground plane (y = 0).
/// </summary>
public class SamplePhysics : MonoBehaviour {
    /// <summary>
    /// Holds the body and box pairs that touched on the last step. A pair is dropped once its
    /// segment misses the box, so a later crossing fires a new enter.
    /// </summary>
    readonly HashSet<(Rigidbody, BoxCollider)> touching = new HashSet<(Rigidbody, BoxCollider)>();

    /// <summary>
    /// The this check makes the hook return null once the component has been destroyed.
    /// </summary>
    void OnEnable() { Physics.HitTest = (ray, max) => this ? Hit(ray.origin, ray.direction, max) : null; }
    void OnDisable() { Physics.HitTest = null; }

    void FixedUpdate() {
        var boxes = FindObjectsOfType<BoxCollider>().Where(c => c.enabled).ToList();
        foreach (var rb in FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic && r.velocity != Vector3.zero)) {
            var from = rb.transform.position;
            // For example, a velocity of (0, 0, 20) with a 0.02 fixed step moves the body 0.4
            // along z.
            var step = rb.velocity * Time.fixedDeltaTime;
            rb.transform.position = from + step;
            // A body's own box is skipped, so a projectile never collides with itself.
            foreach (var box in boxes.Where(b => b.attachedRigidbody != rb)) {
                float t;
                if (!Cross(box, from, step.normalized, step.magnitude, out t)) { touching.Remove((rb, box)); continue; }
                if (touching.Add((rb, box))) Runtime.Send(box.gameObject, "OnCollisionEnter", new Collision(rb.GetComponent<Collider>(), rb.velocity));
            }
        }
    }

    RaycastHit? Hit(Vector3 origin, Vector3 dir, float max) {
        RaycastHit? best = null;
        foreach (var box in FindObjectsOfType<BoxCollider>()) {
            float t;
            if (box.enabled && Cross(box, origin, dir.normalized, max, out t) && (best == null || t < best.Value.distance))
                best = new RaycastHit { point = origin + dir.normalized * t, distance = t, normal = -dir.normalized, collider = box };
        }
        // When heading down, the ground lies -y / dir.y away; from y 6 with a normalized dir.y of
        // -0.5, that is 12. The ground counts only if no box was hit.
        float g = dir.y < 0 ? -origin.y / dir.normalized.y : -1;
        if (best == null && g >= 0 && g <= max) best = new RaycastHit { point = origin + dir.normalized * g, distance = g, normal = Vector3.up };
        return best;
    }

    /// <summary>Where a segment from p along unit d (length len) enters the box (axis-aligned, world size).</summary>
    static bool Cross(BoxCollider box, Vector3 p, Vector3 d, float len, out float t) {
        // Uses the slab method on a box taken as axis-aligned, since rotation is ignored. Each
        // axis clips the window [lo, hi] of t, starting from [0, len]. With the centre at x 0, a
        // half extent of 0.5, p.x -2 and d.x 1, the x slab spans t 1.5 to 2.5. With len 0.4 this
        // gives lo 1.5 > hi 0.4, so there is no hit. A start inside the box gives t = 0.
        var c = box.transform.TransformPoint(box.center);
        var h = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
        float lo = 0, hi = len;
        for (int i = 0; i < 3; i++) {
            float o = A(p, i) - A(c, i), v = A(d, i), e = A(h, i);
            // A ray parallel to this axis can hit only if it already lies within the slab.
            if (Mathf.Abs(v) < 1e-6f) { if (Mathf.Abs(o) > e) { t = 0; return false; } continue; }
            float a = (-e - o) / v, b = (e - o) / v;
            lo = Mathf.Max(lo, Mathf.Min(a, b));
            hi = Mathf.Min(hi, Mathf.Max(a, b));
        }
        t = lo;
        return lo <= hi;
    }

    static float A(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
}
