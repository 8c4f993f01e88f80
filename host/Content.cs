/*
 * Builds placeholder game content and registers it with Runtime, so game code that loads a bundle
 * path or a Resources name gets these objects. Register sets up layers, then the vinyl and rim
 * catalogues in Textures, then the cars, then the arenas. That order matters because Car reads
 * ContentVinyls and ContentRims. Car fills named fields on its components through Inspector.Set
 * and then hands the prefab to GameContent.Car for the match parts; Placeholders.Wire runs last on
 * each prefab.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's content, a few entries of each: car and arena prefabs (the assets of the bundle files
/// under StreamingAssets), vinyl textures, rims meshes and the prefabs loaded from Resources.
/// Art is blank placeholders.
/// </summary>
public static class Content {
    /// <summary>
    /// Lowercased names are appended to this prefix; Brawler becomes "assets/content/asset
    /// bundles/cars/brawler.prefab".
    /// </summary>
    public const string BundlePath = "assets/content/asset bundles/";

    /// <summary>Car id, prefab name, price, level needed.</summary>
    public static readonly (int id, string name, CURRENCY currency, int price, int level)[] Cars = {
        (0, "Rookie", CURRENCY.CASH, 0, 0),
        (1, "Brawler", CURRENCY.CASH, 3000, 0),
        (2, "Tank", CURRENCY.COINS, 50, 2),
        (3, "Legend", CURRENCY.CASH, 100000, 0),
    };
    /// <summary>
    /// Each name is lowercased into a bundle path such as "arenas/quarry.prefab".
    /// </summary>
    public static readonly string[] Arenas = { "Quarry", "Harbor" };

    /// <summary>
    /// Set by Textures and read by Car, so they must be built before any car.
    /// </summary>
    public static GameObject ContentVinyls, ContentRims;

    public static void Register() {
        GameContent.Layers();
        Textures();
        // The same prefab object is registered twice, under its bundle path and under its bare
        // name as a resource.
        foreach (var car in Cars) {
            var prefab = Car(car.id, car.name, new PointsCarValue(car.currency, car.price, car.level));
            Runtime.RegisterBundleAsset(BundlePath + "cars/" + car.name.ToLowerInvariant() + ".prefab", prefab);
            Runtime.RegisterResource(car.name, prefab);
        }
        foreach (var arena in Arenas)
            Runtime.RegisterBundleAsset(BundlePath + "arenas/" + arena.ToLowerInvariant() + ".prefab", Arena(arena));
        Runtime.RegisterResource("Prefabs/AndroidRateAppPanel", MenuMessages.RatePanel());
    }

    /// <summary>
    /// Carries a car's currency, price and level from the Cars tuple into Car, which turns them
    /// into a PointsCar.
    /// </summary>
    struct PointsCarValue {
        public CURRENCY currency; public int price, level;
        public PointsCarValue(CURRENCY c, int p, int l) { currency = c; price = p; level = l; }
    }

    /// <summary>
    /// Three vinyls, each with a 4x4 texture registered at its bundle path. Their prices are 500
    /// cash for index 0, then 10 and 20 coins for indices 1 and 2; colour change is off only for
    /// index 2, "skull".
    /// </summary>
    static void Textures() {
        ContentVinyls = Inspector.Asset("ContentVinyls", null, typeof(ContentVinyls));
        var vinyls = new Vinyls.DictionaryVinyls();
        string[] names = { "stripes", "flames", "skull" };
        for (int i = 0; i < names.Length; i++) {
            var path = "car customization/vinyls/" + names[i] + ".png";
            Runtime.RegisterBundleAsset(BundlePath + path, new Texture2D(4, 4) { name = names[i] });
            vinyls[i] = Inspector.New<VinylItem>("_path", names[i], "_changeColor", i == 2 ? JalleLix.Tools.Enum.Activation.OFF : JalleLix.Tools.Enum.Activation.ON,
                "_price", new Points(i == 0 ? CURRENCY.CASH : CURRENCY.COINS, i == 0 ? 500 : 10 * i));
        }
        // The vinyl dictionary is placed in the "content" field of a new Vinyls, and that object
        // becomes the catalogue's Content.
        ContentVinyls.GetComponent<ContentVinyls>().Content = Inspector.Set(Inspector.New<Vinyls>(), "content", vinyls);

        ContentRims = Inspector.Asset("ContentRims", null, typeof(ContentRims));
        var rims = new ContentRims.DictionaryRims();
        // Three rims priced 400 × index in cash (0, 400, 800), each with separate left and right
        // meshes named like "rims1L" and "rims1R".
        for (int i = 0; i < 3; i++)
            rims[i] = Inspector.New<RimsItem>("_path", "rims" + i, "_meshL", new Mesh { name = "rims" + i + "L" }, "_meshR", new Mesh { name = "rims" + i + "R" },
                "_price", new Points(CURRENCY.CASH, 400 * i));
        ContentRims.GetComponent<ContentRims>().content = rims;
    }

    /// <summary>
    /// One material named after the part, which is the name Show's material listing prints.
    /// </summary>
    static MeshRenderer Part(string name, Transform parent) {
        var r = Inspector.Asset(name, parent, typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        r.sharedMaterials = new[] { new Material { name = name } };
        return r;
    }

    /// <summary>
    /// Every component the game code looks for is added up front, so the Inspector.Set calls below
    /// have targets.
    /// </summary>
    static GameObject Car(int id, string name, PointsCarValue price) {
        var car = Inspector.Asset(name, null, typeof(Rigidbody), typeof(BoxCollider), typeof(PhotonView), typeof(RCCCarControllerV2),
            typeof(PlayerInfo), typeof(CUSTOMIZATION), typeof(EFFECTS), typeof(PlayerSync), typeof(CarManager));
        var t = car.transform;
        var info = car.GetComponent<PlayerInfo>();
        // Only the vehicle id is filled in; the player info starts empty.
        info.data = new PlayerData { player = new InfoPlayer(), vehicle = new InfoVehicle { id = id } };

        var controller = car.GetComponent<RCCCarControllerV2>();
        var wheels = new List<MeshFilter>();
        var rimRenderers = new List<MeshRenderer>();
        var calipers = new List<MeshRenderer>();
        // Rim filters and renderers and the calipers are collected in FL, FR, RL, RR order.
        foreach (var w in new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" }) {
            var wheel = Inspector.Asset(w, t, typeof(WheelCollider));
            var rim = Part("Rim", wheel.transform);
            wheels.Add(rim.GetComponent<MeshFilter>());
            rimRenderers.Add(rim);
            calipers.Add(Part("Caliper", wheel.transform));
        }
        // Only the two front colliders are assigned to the controller.
        controller.FrontLeftWheelCollider = t.Find("WheelFL").GetComponent<WheelCollider>();
        controller.FrontRightWheelCollider = t.Find("WheelFR").GetComponent<WheelCollider>();

        var c = car.GetComponent<CUSTOMIZATION>();
        Inspector.Set(c, "meshBody", Part("Body", t));
        c.isHood = true;
        Inspector.Set(c, "meshHood", Part("Hood", t));
        Inspector.Set(c, "meshWindow", Part("Window", t));
        // The first two rims (FL, FR) go to meshFilterRimsL and the last two (RL, RR) to
        // meshFilterRimsR.
        Inspector.Set(c, "meshFilterRimsL", wheels.GetRange(0, 2));
        Inspector.Set(c, "meshFilterRimsR", wheels.GetRange(2, 2));
        Inspector.Set(c, "meshRims", rimRenderers);
        Inspector.Set(c, "meshCaliper", calipers);
        Inspector.Set(c, "shadow", Inspector.Asset("Underglow", t, typeof(ShadowProjector)).GetComponent<ShadowProjector>());
        Inspector.Set(c, "price", Inspector.New<PointsCar>("currency", new Points(price.currency, price.price), "level", price.level));
        c.priceBodyColor = new Points(CURRENCY.CASH, 1000);
        // The main hood colour is free; a custom colour costs 800 cash and glossy carbon 5 coins.
        c.priceHood = new HoodPrice {
            { CAR_PARTS_STYLE.MAIN_COLOR, new Points(CURRENCY.CASH, 0) },
            { CAR_PARTS_STYLE.CUSTOM_COLOR, new Points(CURRENCY.CASH, 800) },
            { CAR_PARTS_STYLE.CARBON_GLOSSY, new Points(CURRENCY.COINS, 5) },
        };
        c.priceRimsColor = new Points(CURRENCY.CASH, 600);
        c.priceCaliperColor = new Points(CURRENCY.CASH, 300);
        c.priceShadowColor = new Points(CURRENCY.COINS, 3);
        c.priceTintColor = new Points(CURRENCY.CASH, 400);
        Inspector.Set(c, "contentVinyls", ContentVinyls.GetComponent<ContentVinyls>());
        Inspector.Set(c, "contentRims", ContentRims.GetComponent<ContentRims>());
        Inspector.Set(c, "texCarbon", new Texture2D(4, 4) { name = "carbon" });
        c.texCrashWindow = new List<Texture2D>();
        for (int i = 0; i < 5; i++) c.texCrashWindow.Add(new Texture2D(4, 4) { name = "crash_window_" + i });
        c.texCrashed = new Texture2D(4, 4) { name = "crashed" };
        // Points the customization at this car's own PlayerInfo.
        Inspector.Set(c, "_settings", info);
        // Stock body colour: id 0 red, id 1 blue, and every other id (Tank, Legend) yellow.
        Inspector.Set(c, "settingsStock", new InfoVehicle {
            id = id, bodyColor = id == 0 ? Color.red : id == 1 ? Color.blue : Color.yellow, hoodStyle = CAR_PARTS_STYLE.MAIN_COLOR,
            hoodColor = Color.black, vinylColor = Color.white, windowColor = Color.black, windowToning = 0.5f, rimsColor = Color.grey,
            caliperColor = Color.red, shadowColorHue = 200, shadowBrightness = 1f,
        });

        Inspector.Set(car.GetComponent<PlayerSync>(), "playerCarController", controller);
        var manager = car.GetComponent<CarManager>();
        Inspector.Set(manager, "carControllerV2", controller);
        Inspector.Set(manager, "customization", c);
        Inspector.Set(manager, "effects", car.GetComponent<EFFECTS>());
        Inspector.Set(manager, "playerSync", car.GetComponent<PlayerSync>());
        Inspector.Set(manager, "colliders", new List<Collider> { car.GetComponent<BoxCollider>() });
        Inspector.Set(manager, "_rigidbody", car.GetComponent<Rigidbody>());

        // Exactly one front and one rear CarLight; GameContent.Car reads index 0 of each list.
        var lights = Inspector.Asset("Lights", t, typeof(CarLightsManager)).GetComponent<CarLightsManager>();
        lights.frontLights = new List<CarLight> { Inspector.Asset("FrontLight", lights.transform, typeof(LensFlare), typeof(CarLight)).GetComponent<CarLight>() };
        lights.rearLights = new List<CarLight> { Inspector.Asset("RearLight", lights.transform, typeof(LensFlare), typeof(CarLight)).GetComponent<CarLight>() };
        Inspector.Set(car.GetComponent<EFFECTS>(), "lights", lights);
        Inspector.Asset("CAR_UI", t, typeof(CAR_UI));
        // Must follow the CAR_UI and Lights children made above, because GameContent.Car looks
        // them up. Wiring comes after that.
        GameContent.Car(car);
        Placeholders.Wire(new[] { car });
        return car;
    }

    /// <summary>
    /// The arena starts as just an ArenaManager; GameContent.Arena adds every other part before
    /// wiring.
    /// </summary>
    static GameObject Arena(string name) {
        var arena = Inspector.Asset(name, null, typeof(ArenaManager));
        GameContent.Arena(arena);
        Placeholders.Wire(new[] { arena });
        return arena;
    }
}
