using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Inspector;

/// <summary>
/// The menu's scene components. The showcase turntable (TouchRotate) with its lift (ChangeCar)
/// and the car ChangeItem loads from Resources; the intro camera path and its lights (CameraMove),
/// the camera rail (CamTransform), the rig and decor rotators; the showcase panel in the car
/// browser (styled buttons and texts, arena picker pages, the arena table sized to its rows, the
/// cycling title); the blur camera's quality and the canvas' sorting fix.
/// </summary>
public static partial class SceneMenu {
    static partial void Components(Transform canvas) {
        // Car prefabs are registered before the ContentManager and ChangeItem that load them are
        // created.
        Vehicles();
        // First throws if no root object is named "Showroom"; objects with that name under a
        // parent are ignored.
        var showroom = Runtime.LiveObjects().First(g => g.name == "Showroom" && g.transform.parent == null).transform;
        var platform = Obj("Platform", showroom, typeof(TouchRotate), typeof(ChangeCar)).transform;
        // Same world position as ContentManager below, so the lifted cars and the turntable share
        // one spot.
        platform.position = new Vector3(6, 0, 0);
        var spot = Obj("carSpot", platform).transform;
        spot.localPosition = new Vector3(0, 0.5f, 0);
        var cm = Obj("ContentManager", showroom, typeof(ContentManager), typeof(ChangeItem));
        cm.transform.position = new Vector3(6, 0, 0);
        var item = cm.GetComponent<ChangeItem>();
        item.transformPos = spot;
        // One blank 4x4 sprite per Content.Arenas entry, in the same order, with the texture named
        // after the arena. Showcase relies on index i matching Content.Arenas[i].
        cm.GetComponent<ContentManager>().arenas = Content.Arenas.Select(a => Sprite.Create(new Texture2D(4, 4) { name = a }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f))).ToArray();

        var turn = platform.GetComponent<TouchRotate>();
        turn.platform = platform;
        turn.type = TouchRotate.RotationType.TOUCH;
        turn.axis = TouchRotate.Axis.HORIZONTAL;
        turn.autorotation = true;
        turn.AutoSpeed = 0.2f;
        turn.TouchSpeed = 0.5f;

        var lift = platform.GetComponent<ChangeCar>();
        lift.platform = platform;
        // The lift moves the ContentManager object, which holds ChangeItem, not the car prefabs
        // directly.
        lift.cars = new[] { cm.transform };
        lift.Speed = 0.25f;
        lift.UpAxis = new[] { 2.1f, 2.1f };
        lift.DownAxis = new[] { -2f, -2f };
        lift.PosAxis = new[] { 0f, 0f };

        var cam = Obj("IntroCamera", showroom, typeof(CameraMove)).GetComponent<CameraMove>();
        cam.transform.position = new Vector3(0, 3, -8);
        cam.OneTarget = false;
        cam.startMoving = true;
        // The chained assignment sets both speeds to 10.
        cam.speedPos = cam.speedRot = 10;
        // Point takes a world position, then X and Y rotation in degrees; e.g. camPoint3 sits at
        // (5, 1.5, 0) facing yaw 90.
        cam.Targets = new[] { Point("camPoint1", showroom, 2, 2, -6, 10, 20), Point("camPoint2", showroom, 4, 1.5f, -3, 15, 50), Point("camPoint3", showroom, 5, 1.5f, 0, 20, 90) };
        var lights = Obj("Lights", showroom).transform;
        cam.Lightings = new[] { Obj("spotLeft", lights, typeof(Light)), Obj("spotRight", lights, typeof(Light)) };

        var rail = Obj("CamRail", showroom, typeof(CamTransform)).GetComponent<CamTransform>();
        rail.transform.position = new Vector3(0, 2, -6);
        rail.isAlwaysMoving = true;
        rail.speed = 5000;
        // Find searches direct children only; lookPoint stays null when the showroom has no
        // "carPos" child.
        rail.lookPoint = showroom.Find("carPos");
        rail.testPos = new[] { Point("railA", showroom, 3, 2, -5, 0, 0), Point("railB", showroom, -3, 2, -5, 0, 0) };
        Obj("CamRig", showroom, typeof(GRCamRotate));
        var decor = Obj("Decor", showroom, typeof(ObjectRotate)).GetComponent<ObjectRotate>();
        decor.Targets = new[] { Obj("fan", decor.transform).transform, Obj("sign", decor.transform).transform };
        decor.AxisXYZ = new[] { "Y", "Z" };
        decor.Speed = 2;

        var blurCam = Object.FindObjectOfType<StaticBlurUICamera>();
        // The quality is set only when a StaticBlurUICamera exists in the loaded scene.
        if (blurCam) Set(blurCam, "_imageQuality", 0.5f);
        Set(canvas.gameObject.AddComponent<SortingOrderFix>(), "canvas", canvas.GetComponent<Canvas>());
        // Transform.Find returns a real null, so ?? falls back to the canvas when the path is
        // missing.
        Showcase(canvas.Find("UI_MENU/pnlMenuMain") ?? canvas, item, lift);
    }

    /// <summary>
    /// A named marker with a world position and rotation; Z rotation is always 0.
    /// </summary>
    static Transform Point(string name, Transform parent, float x, float y, float z, float rx, float ry) {
        var t = Obj(name, parent).transform;
        t.position = new Vector3(x, y, z);
        t.rotation = Quaternion.Euler(rx, ry, 0);
        return t;
    }

    /// <summary>The showcase panel in the car browser: car and arena steps, arena pages, the arena table.</summary>
    static void Showcase(Transform parent, ChangeItem item, ChangeCar lift) {
        var pnl = Panel("pnlShowcase", parent, typeof(SpecialButton));
        var sb = pnl.GetComponent<SpecialButton>();
        sb.buttonsDefault = Sprite.Create(new Texture2D(4, 4) { name = "btn_showcase" }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sb.buttonsSprites = new SpriteState { pressedSprite = Sprite.Create(new Texture2D(4, 4) { name = "btn_showcase_pressed" }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)) };
        var title = Text("txtShowcase", pnl, "SHOWCASE");
        Set(title.gameObject.AddComponent<TMP_ColorAnimation>(), "target", title);
        // The car arrows also set lift.ChangeButton, which the arena arrows below leave alone.
        Button("btnCarPrev", pnl, "<").onClick.AddListener(() => { item.CarMinus(); lift.ChangeButton = true; });
        Button("btnCarNext", pnl, ">").onClick.AddListener(() => { item.CarPlus(); lift.ChangeButton = true; });
        Button("btnArenaPrev", pnl, "<").onClick.AddListener(item.ArenaMinus);
        Button("btnArenaNext", pnl, ">").onClick.AddListener(item.ArenaPlus);
        var label = Panel("txtArena", pnl, typeof(Text), typeof(SpecialText)).GetComponent<SpecialText>();
        label.GetComponent<Text>().text = "ARENA";
        label.font = new Font("Roboto-Bold");
        label.fontSize = 28;
        label.fontColor = Color.yellow;

        var picker = Panel("arenaPicker", pnl, typeof(ScrollRect), typeof(ScrollSnap), typeof(ScrollManager));
        picker.sizeDelta = new Vector2(200, 120);
        var pages = Panel("content", picker);
        picker.GetComponent<ScrollRect>().content = pages;
        var scroll = picker.GetComponent<ScrollManager>();
        scroll.scroll = picker.GetComponent<ScrollSnap>();
        scroll.visibleAtOnes = 1;
        // Each page change in the picker is forwarded to item.ArenaSet.
        scroll.OnPageChange.AddListener(item.ArenaSet);

        var table = Panel("listArenas", pnl, typeof(ScrollRect), typeof(VerticalContainerOptimizer));
        var rows = Panel("content", table, typeof(TableSettings));
        table.GetComponent<ScrollRect>().content = rows;
        // Fixed width of 300; the height starts at 0.
        rows.sizeDelta = new Vector2(300, 0);
        var opt = table.GetComponent<VerticalContainerOptimizer>();
        opt.extraHeightType = VerticalContainerOptimizer.HeightType.ROW;
        opt.extraHeight = 4;
        opt.extraWidth = 20;
        var style = rows.GetComponent<TableSettings>();
        // The table reuses the label's font, so both share one Font instance.
        style.font = label.font;
        style.fontStyle = FontStyle.Bold;
        style.fontSize = 24;
        style.fontColor = Color.white;
        style.textAnchor = TextAnchor.MiddleLeft;
        style.textFieldWidth = 50;
        // These sprites were built from Content.Arenas, so the pages and the rows below stay the
        // same length and order.
        var sprites = item.GetComponent<ContentManager>().arenas;
        for (int i = 0; i < sprites.Length; i++) {
            var page = Panel("arena" + i, pages, typeof(Image), typeof(ScrollSnapItem)).GetComponent<ScrollSnapItem>();
            page.img = page.GetComponent<Image>();
            page.img.sprite = sprites[i];
            var row = Panel("row" + i, rows, typeof(Text));
            row.GetComponent<Text>().text = Content.Arenas[i];
            // Rows step 60 units downward: row0 at y 0, row2 at y -120.
            row.anchoredPosition = new Vector2(0, -60 * i);
        }
    }

    /// <summary>The showcase cars ChangeItem loads by ContentManager.NamesCar (blank art) and the new-car slot.</summary>
    static void Vehicles() {
        // "NEW" is registered last in the loop, so finding it means every car is already
        // registered, and a repeated call registers nothing twice.
        if (Runtime.Resource("Prefabs/Vehicles/NEW") != null) return;
        // Every name in NamesCar, plus the new-car slot "NEW".
        foreach (var name in ContentManager.NamesCar.Concat(new[] { "NEW" })) {
            var car = Asset(name, null, typeof(Rigidbody), typeof(RCCCarControllerV2));
            Asset("Door", car.transform, typeof(Rigidbody), typeof(HingeJoint), typeof(FinishHingeJoint));
            Placeholders.Wire(new[] { car });
            Runtime.RegisterResource("Prefabs/Vehicles/" + name, car);
        }
    }
}
