/*
 * Adds the match-time parts to the car and arena prefabs that Content builds. Layers names three
 * user layer indices. Car puts the car on the vehicle layer and adds wheel alignment, lens flares,
 * fire, smoke and detonation prefabs for EFFECTS, a hinged bumper and spoiler, the nickname UI and
 * a radar arrow. Arena adds the centre, mud, debris, a building standing on pipes, a fence and a
 * breakable barrel. Car relies on children Content made first: Rim and Caliper under each
 * WheelCollider, a CarLightsManager with one front and one rear light, and a CAR_UI child.
 */
using System.Collections.Generic;
using UnityEngine;
using static Inspector;

/// <summary>
/// The match's parts of the car and arena prefabs (called from Content before they are wired):
/// wheels, lights and flares, fire/smoke and detonation, hinged parts, radar arrow; the arena's
/// centre, mud, debris, a building on pipes, a pre-broken fence and breakable barrels.
/// </summary>
public static class GameContent {
    /// <summary>
    /// Indices from 8 upward are the engine's user layers.
    /// </summary>
    public const int LayerVehicle = 8, LayerRadar = 9, LayerInvisible = 10;

    public static void Layers() {
        LayerMask.Names[LayerVehicle] = "Vehicle";
        LayerMask.Names[LayerRadar] = "Radar";
        LayerMask.Names[LayerInvisible] = "Invisible";
    }

    /// <summary>
    /// Like Content.Part, but returns the GameObject and adds any further component types after the
    /// mesh parts.
    /// </summary>
    static GameObject Mesh(string name, Transform parent, params System.Type[] more) {
        var go = Asset(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
        go.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = name } };
        foreach (var t in more) go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Particle systems do not start on creation; they play only when game code triggers them.
    /// </summary>
    static ParticleSystem Particles(string name, Transform parent) {
        var p = Asset(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        var main = p.main; main.playOnAwake = false;
        return p;
    }

    public static void Car(GameObject car) {
        var t = car.transform;
        car.layer = LayerVehicle;
        car.GetComponent<Rigidbody>().mass = 1200f;
        // Passing true includes inactive wheels. The Find calls expect the Rim and Caliper
        // children that Content.Car created.
        foreach (var w in car.GetComponentsInChildren<WheelCollider>(true)) {
            w.transform.Find("Rim").gameObject.AddComponent<WheelAlign>().CorrespondingCollider = w;
            w.transform.Find("Caliper").gameObject.AddComponent<WheelCaliper>().CorrespondingCollider = w;
        }
        var lights = car.GetComponentInChildren<CarLightsManager>(true);
        // The flare sits on the first front light with brightness 1, cone 0.3 and light spot 1.2;
        // the rear light gets its own flare type.
        var front = Asset("Flare", lights.frontLights[0].transform, typeof(LensFlare), typeof(FlareManager)).GetComponent<FlareManager>();
        front.maxBrightness = 1f; front.angle_cone = 0.3f; front.lightSpot = 1.2f;
        Asset("Flare", lights.rearLights[0].transform, typeof(LensFlare), typeof(RearLensFlare));

        // FireSmoke is built as a separate root object, not under the car, and EFFECTS holds it as
        // a prefab.
        var fire = Asset("FireSmoke", null, typeof(ParticleManager));
        var flame = Particles("Fire", fire.transform);
        Set(fire.GetComponent<ParticleManager>(), "fire", new List<ParticleSystem> { flame });
        Set(fire.GetComponent<ParticleManager>(), "smoke", new List<ParticleSystem> { Particles("Smoke", fire.transform) });
        Set(fire.GetComponent<ParticleManager>(), "fireK", new List<fire_wiggle> { flame.gameObject.AddComponent<fire_wiggle>() });
        var effects = car.GetComponent<EFFECTS>();
        Set(effects, "prefabFireSmoke", fire.GetComponent<ParticleManager>());
        Set(effects, "pointFireSmoke", Asset("pointFireSmoke", t).transform);
        var detonations = new GameObject[3];
        for (int i = 0; i < 3; i++) {
            // Three detonations named from DETONATION_QUALITY values 0 to 2, with x set to 0, 50
            // and 100.
            detonations[i] = Asset("Detonation_" + (EFFECTS.DETONATION_QUALITY)i, null, typeof(Explosion));
            detonations[i].GetComponent<Explosion>().x = 50f * i;
            Particles("Blast", detonations[i].transform);
        }
        Set(effects, "prefabDetonation", detonations);
        Set(effects, "pointDetonation", Asset("pointDetonation", t).transform);

        var bumper = Mesh("Bumper", t, typeof(Rigidbody), typeof(BoxCollider), typeof(HingeJoint), typeof(FinishHingeJoint));
        // Bumper hinge limits are ±30; the spoiler below gets ±10 and is flagged as wings.
        bumper.GetComponent<HingeJoint>().limits = new JointLimits { min = -30, max = 30 };
        var spoiler = Mesh("Spoiler", t, typeof(Rigidbody), typeof(MeshCollider), typeof(HingeJoint), typeof(FinishHingeJoint));
        spoiler.GetComponent<FinishHingeJoint>().isWings = true;
        spoiler.GetComponent<HingeJoint>().limits = new JointLimits { min = -10, max = 10 };

        // CAR_UI is found by the name Content.Car gave it, so this must run after that child
        // exists.
        var ui = t.Find("CAR_UI").GetComponent<CAR_UI>();
        Set(ui, "canvasGroup", ui.gameObject.AddComponent<CanvasGroup>());
        Set(ui, "txtNickName", Asset("txtNickName", ui.transform, typeof(RectTransform), typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
        Set(ui, "imgArrow", Asset("imgArrow", ui.transform, typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>());
        // The radar arrow's Target is the car's own transform.
        Mesh("EnemyArrow", t, typeof(EnemyArrowsFollow)).GetComponent<EnemyArrowsFollow>().Target = t;
    }

    public static void Arena(GameObject arena) {
        var t = arena.transform;
        t.GetComponent<ArenaManager>().mapCenter = Asset("mapCenter", t).transform;

        // A flat 8 × 0.2 × 8 box for the mud, with a 4x4 decal and size 2.
        var mud = Asset("Mud", t, typeof(BoxCollider), typeof(MUD)).GetComponent<MUD>();
        mud.GetComponent<BoxCollider>().size = new Vector3(8, 0.2f, 8);
        mud.decal = new Texture2D(4, 4) { name = "mud" };
        mud.size = 2f;

        // A 4 × 2 × 2 trigger box 8 units ahead of the centre, with one Dust particle system.
        var debris = Asset("Debris", t, typeof(BoxCollider), typeof(Debris));
        debris.transform.localPosition = new Vector3(0, 0, 8);
        debris.GetComponent<BoxCollider>().isTrigger = true;
        debris.GetComponent<BoxCollider>().size = new Vector3(4, 2, 2);
        Set(debris.GetComponent<Debris>(), "particles", new List<ParticleSystem> { Particles("Dust", debris.transform) });

        // The destructed version starts inactive and holds three pieces. Piece i moves from the
        // origin to (i−1, 2, 0), turns 30·i degrees about z and shrinks to half scale.
        var building = Asset("Building", t, typeof(DestroyBuilding)).GetComponent<DestroyBuilding>();
        building.transform.localPosition = new Vector3(0, 0, -40);
        building.original = Mesh("original", building.transform);
        building.destructed = Asset("destructed", building.transform);
        for (int i = 0; i < 3; i++) {
            var piece = Mesh("piece" + i, building.destructed.transform, typeof(ExplodePart)).GetComponent<ExplodePart>();
            piece.InitialTransform = new ExplodePart.TransformParams { Position = Vector3.zero, Rotation = Quaternion.identity, Scale = Vector3.one };
            piece.FinalTransform = new ExplodePart.TransformParams { Position = new Vector3(i - 1, 2, 0), Rotation = Quaternion.Euler(0, 0, 30 * i), Scale = Vector3.one * 0.5f };
        }
        building.destructed.SetActive(false);
        building.pipesControllers = new List<DestroyPipe>();
        // Ten pipes in two rows at x −4 (i below 5) and x 4; z is 4 − (i mod 5)·2, giving 4, 2, 0,
        // −2, −4. Each pipe's broken mesh starts hidden, and each pipe links back to the building.
        for (int i = 0; i < 10; i++) {
            var pipe = Asset("Pipe" + i, building.transform, typeof(BoxCollider), typeof(DestroyPipe)).GetComponent<DestroyPipe>();
            pipe.transform.localPosition = new Vector3(i < 5 ? -4 : 4, 0, 4 - (i % 5) * 2);
            pipe.original = Mesh("original", pipe.transform);
            pipe.destructed = Mesh("destructed", pipe.transform);
            pipe.destructed.SetActive(false);
            pipe.mainController = building;
            building.pipesControllers.Add(pipe);
        }

        // The transforms and rigids lists start empty; three boards are placed as children at z
        // −1, 0 and 1.
        var fence = Asset("Fence", t, typeof(PreDestructedObjects)).GetComponent<PreDestructedObjects>();
        fence.transform.localPosition = new Vector3(-30, 0, 0);
        fence.destructionTime = 5f;
        fence.transforms = new List<Transform>();
        fence.rigids = new List<Rigidbody>();
        for (int i = 0; i < 3; i++) Mesh("board" + i, fence.transform, typeof(BoxCollider)).transform.localPosition = new Vector3(0, 0, i - 1);

        // One barrel 30 units to the side, with a whole mesh and two rigidbody pieces under
        // "pieces".
        var barrels = Asset("Barrels", t, typeof(BreakableObjectManager)).GetComponent<BreakableObjectManager>();
        barrels.transform.localPosition = new Vector3(30, 0, 0);
        var barrel = Asset("Barrel", barrels.transform, typeof(BoxCollider), typeof(BreakableV2)).GetComponent<BreakableV2>();
        barrel.whole = Mesh("whole", barrel.transform);
        barrel.pieces = Asset("pieces", barrel.transform);
        for (int i = 0; i < 2; i++) Mesh("piece" + i, barrel.pieces.transform, typeof(Rigidbody));
        barrels.BreakableObjects = new[] { barrel.gameObject };
    }
}
