/*
 * Tests menu and sample scene components in the host, frame by frame. Commands.Wait and Step move
 * time forward and HostRun.Do sends taps, swipes, drags, clicks and keys. The checks read
 * positions, rotations and UI values. Some tests build a component by hand, such as CameraMove or
 * VerticalContainerOptimizer. Others drive a component directly by filling Input.touches, holding
 * mouse buttons and calling FixedUpdate through Runtime.Call. T finds an object by path, Car
 * returns the car on the platform, and Live counts live objects with a given name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Menu scene components and sample components, run through the host.</summary>
public class ComponentsTests {
    static Transform T(string path) { return Commands.Find(path).transform; }
    static Transform Car() { return ContentManager.instance.carCurrent; }
    static int Live(string name) { return Runtime.LiveObjects().Count(g => g.name == name); }

    [Fact]
    public void MenuComponentsWorkAsFramesRunAndInputArrives() {
        HostRun.StartToMenu();
        Commands.Wait(1);
        Assert.Equal(new Vector3(5, 1.5f, 0), T("Showroom/IntroCamera").position);
        Assert.False(T("Showroom/Lights/spotLeft").GetComponent<Light>().enabled);
        // Waypoints: the first at the camera's own rotation, the next turned back past 0; then one target turned back.
        var move = new GameObject("cam2").AddComponent<CameraMove>();
        move.OneTarget = false; move.startMoving = true; move.speedPos = move.speedRot = 5; move.Lightings = new GameObject[0];
        Transform P(float x, float ry) { var p = new GameObject().transform; p.position = new Vector3(x, 0, 0); p.rotation = Quaternion.Euler(0, ry, 0); return p; }
        move.Targets = new[] { P(1, 0), P(3, 355) };
        Commands.Wait(1);
        // The second waypoint is at 355 degrees, and one second in the yaw already lies between
        // 355 and 360. The camera turns back past 0 by the short way instead of forward through
        // 180.
        Assert.InRange(move.transform.eulerAngles.y, 355f, 360f);
        Commands.Wait(2);
        // At the last waypoint the camera stops there and clears startMoving.
        Assert.Equal((new Vector3(3, 0, 0), 355f, false), (move.transform.position, Mathf.Round(move.transform.eulerAngles.y), move.startMoving));
        move.OneTarget = true; move.Target = P(3, 300);
        Commands.Wait(1);
        // With OneTarget set the camera turns to the single Target, here 300 degrees, within a
        // second.
        Assert.InRange(move.transform.eulerAngles.y, 299.9f, 302f);
        Assert.Equal("Malice(Clone)", Car().name);

        float before = T("Platform").eulerAngles.y;
        HostRun.Do("swipe 100 0");
        float after = T("Platform").eulerAngles.y;
        // Adding 540, taking the remainder by 360 and subtracting 180 wraps the difference into
        // -180..180. For example, before 10 and after 330 give (320 + 540) % 360 - 180 = -40. A
        // 100-pixel swipe to the right must turn the platform back by 40 to 120 degrees.
        Assert.InRange((after - before + 540) % 360 - 180, -120f, -40f);
        // The car turns with the platform.
        Assert.Equal(after, Car().eulerAngles.y, 2);

        HostRun.Do("tap btnCarNext");
        // Changing the car first lowers the platform below 0; a second later it is back at 0 with
        // the next car on it.
        Assert.True(T("Platform").position.y < 0);
        Commands.Wait(1);
        Assert.Equal(0f, T("Platform").position.y);
        Assert.Equal("VAZ-2103V3(Clone)", Car().name);
        Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation, Car().Find("Door").GetComponent<Rigidbody>().constraints);

        HostRun.Do("drag arenaPicker -80 0");
        // Dragging the arena picker 80 pixels to the left selects arena 1.
        Assert.Equal(1, ChangeItem.instance.CurrentArenaID);
        Assert.Contains("pnlShowcase/btnArenaNext : [image btn_showcase] [button]", HostRun.Screen());
        var label = T("pnlShowcase/txtArena").GetComponent<Text>();
        var row = T("listArenas/content/row1").GetComponent<Text>();
        Assert.Equal(("Roboto-Bold", 28, Color.yellow), (label.font.name, label.fontSize, label.color));
        Assert.Equal((24, FontStyle.Bold, 50f), (row.fontSize, row.fontStyle, ((RectTransform)row.transform).sizeDelta.y));
        Assert.Equal(new Vector2(320, 128), ((RectTransform)T("listArenas/content")).sizeDelta);

        var title = T("txtShowcase").GetComponent<TMPro.TextMeshProUGUI>();
        var was = (title.color, T("Decor/fan").rotation, T("CamRig").rotation, T("CamRail").position);
        Commands.Wait(0.5f);
        // Half a second is enough for each animated piece to move: title colour, fan, camera rig
        // and camera rail.
        Assert.NotEqual(was.Item1, title.color);
        Assert.NotEqual(was.Item2, T("Decor/fan").rotation);
        Assert.NotEqual(was.Item3, T("CamRig").rotation);
        Assert.NotEqual(was.Item4, T("CamRail").position);

        HostRun.Do("tap btnSettings");
        Commands.Wait(0.5f);
        // Opening settings renders a 960x540 blur into the window's background. The main camera
        // then no longer renders to a texture and the blur effect is off again.
        Assert.Contains("UI_SETTINGS/staticBlurUI : [rawimage render 960x540]", HostRun.Screen());
        Assert.Null(Camera.main.targetTexture);
        Assert.False(Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>().enabled);
    }

    [Fact]
    public void TouchRotateTurnsCarAndPlatformAboutTheChosenAxisBySpeed() {
        HostRun.StartToMenu();
        var turn = T("Platform").GetComponent<TouchRotate>();
        turn.autorotation = false;
        // Each step resets both rotations, applies one kind of input, runs one FixedUpdate and
        // checks that the car has the platform's rotation. "two" means two fingers; "late" presses
        // at x = 50 and moves within the same frame.
        System.Func<string, Vector3, Vector3> step = (how, d) => {
            Car().rotation = turn.platform.rotation = Quaternion.identity;
            Input.touches.Clear();
            if (how == "touch") Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = d });
            if (how == "two") { Input.touches.Add(new Touch { phase = TouchPhase.Moved, deltaPosition = d }); Input.touches.Add(new Touch()); }
            if (how == "mouse") { Commands.Step(1); Input.mousePosition = Vector3.zero; Input.Hold(KeyCode.Mouse0, true); Commands.Step(1); Input.mousePosition = d; }
            if (how == "late") { Commands.Step(1); Input.mousePosition = new Vector3(50, 0, 0); Input.Hold(KeyCode.Mouse0, true); Runtime.Frame(0); Input.mousePosition += d; }
            Runtime.Call(turn, "FixedUpdate");
            Input.touches.Clear(); Input.Hold(KeyCode.Mouse0, false);
            Assert.True(Quaternion.Angle(turn.platform.rotation, Car().rotation) < 0.01f);
            return turn.platform.eulerAngles;
        };
        System.Action<Vector3, Vector3> near = (e, a) => Assert.True(Vector3.Distance(e, a) < 0.01f, "" + a);
        turn.axis = TouchRotate.Axis.HORIZONTAL;
        // A 10-pixel touch to the right gives a yaw of 355, so touch turns by -5 here.
        near(new Vector3(0, 355, 0), step("touch", new Vector2(10, 0)));
        // With two fingers down nothing turns.
        near(Vector3.zero, step("two", new Vector2(10, 0)));
        turn.autorotation = true;
        // With autorotation on, two fingers still give no drag turn, only the automatic 0.2
        // degrees of one FixedUpdate.
        near(new Vector3(0, 0.2f, 0), step("two", new Vector2(10, 0)));
        turn.axis = TouchRotate.Axis.VERTICAL;
        near(new Vector3(355, 0, 0), step("touch", new Vector2(0, 10)));

        turn.type = TouchRotate.RotationType.MOUSE;
        turn.TouchSpeed = 2;
        turn.autorotation = false;
        // The mouse move (3, 4) has a length of 5. With TouchSpeed 2, both mouse results have a
        // size of 10: +10 about x when vertical, -10 about y when horizontal.
        near(new Vector3(10, 0, 0), step("mouse", new Vector3(3, 4, 0)));
        turn.axis = TouchRotate.Axis.HORIZONTAL;
        near(new Vector3(0, 350, 0), step("mouse", new Vector3(3, 4, 0)));
        // A press and move in the same frame gives the same turn as a press one frame earlier.
        near(new Vector3(0, 350, 0), step("late", new Vector3(3, 4, 0)));
    }

    [Fact]
    public void LiftSinksWrapsToTheTopAndStopsOnItsMark() {
        HostRun.StartToMenu();
        var lift = T("Platform").GetComponent<ChangeCar>();
        var ys = new List<float>();
        lift.ChangeButton = true;
        // Each frame the first car is checked to stay at the platform's height.
        for (int i = 0; i < 40; i++) { Commands.Step(1); ys.Add(lift.platform.position.y); Assert.Equal(ys.Last(), lift.cars[0].position.y); }
        // The lift sinks to -2, then appears at 2.1 and comes down. It reaches 0 on the 17th frame
        // and stays there for the rest of the 40 frames, clearing ChangeButton.
        Assert.Equal(-2f, ys.Min());
        Assert.Equal(2.1f, ys.Max(), 4);
        Assert.Equal(17, ys.IndexOf(0f) + 1);
        Assert.All(ys.Skip(17), y => Assert.Equal(0f, y));
        Assert.False(lift.ChangeButton);
    }

    [Fact]
    public void ChangeItemStepsThroughTheNewCarSlotAndWrapsArenas() {
        HostRun.StartToMenu();
        var item = ChangeItem.instance;
        // Past Kamaz comes the NEW slot, then the list wraps to car 0 (Malice). CarMinus from
        // there gives ID 48.
        item.LoadCar(47);
        item.CarPlus();
        Commands.Step(2);
        Assert.Equal("Kamaz 43101(Clone)", Car().name);
        item.CarPlus();
        Commands.Step(2);
        Assert.Equal("NEW(Clone)", Car().name);
        item.CarPlus();
        Commands.Step(2);
        Assert.Equal((0, "Malice(Clone)"), (item.CurrentCarID, Car().name));
        item.CarMinus();
        Commands.Step(2);
        Assert.Equal(48, item.CurrentCarID);
        // Only one cloned car body remains, so earlier cars are removed when the car changes.
        Assert.Single(ContentManager.instance.GetComponentsInChildren<Rigidbody>(), r => r.name.EndsWith("(Clone)"));

        HostRun.Do("tap btnArenaPrev");
        // Prev from arena 0 lands on 1 and Next from 1 returns to 0.
        Assert.Equal(1, item.CurrentArenaID);
        HostRun.Do("tap btnArenaNext");
        Assert.Equal(0, item.CurrentArenaID);

        // The saved "selectcar" value chooses the car shown on the next start without a fresh
        // install.
        PlayerPrefs.SetInt("selectcar", 5);
        PlayerPrefs.Save();
        HostRun.StartToMenu(freshInstall: false);
        Assert.Equal("Challenger(Clone)", Car().name);
    }

    [Fact]
    public void ContainerHeightIsItsItemsSpanPlusOneStepAndExtraPerRowOrOnce() {
        HostRun.StartToMenu();
        float Height(VerticalContainerOptimizer.HeightType type, int n = 5) {
            var list = Inspector.Panel("list", T("Canvas"), typeof(ScrollRect));
            var content = Inspector.Panel("content", list);
            list.GetComponent<ScrollRect>().content = content;
            // Items sit at y = -20, -120, ... -420, one every 100 pixels below the first.
            for (int i = 0; i < n; i++) Inspector.Panel("item" + i, content).anchoredPosition = new Vector2(0, -20 - 100 * i);
            var opt = list.gameObject.AddComponent<VerticalContainerOptimizer>();
            opt.extraHeightType = type; opt.extraHeight = 10; opt.extraWidth = 5;
            Commands.Step(1);
            // The expected width is 105 in every case, with extraWidth 5.
            Assert.Equal(105f, content.sizeDelta.x);
            Object.Destroy(list.gameObject);
            return content.sizeDelta.y;
        }
        // FULL: last offset 420, plus one step of 100, minus the first offset of 20, plus
        // extraHeight 10 once, gives 510. ROW adds the 10 for each of the 5 rows instead, giving
        // 550. A single item leaves only the 10.
        Assert.Equal(420 + 100 - 20 + 10, Height(VerticalContainerOptimizer.HeightType.FULL));
        Assert.Equal(420 + 100 - 20 + 50, Height(VerticalContainerOptimizer.HeightType.ROW));
        Assert.Equal(10, Height(VerticalContainerOptimizer.HeightType.FULL, 1));
    }

    [Fact]
    public void WindowsFallBackToTheDimOverlayWithoutTheBlurCamera() {
        HostRun.StartToMenu();
        // Rendering the banner's blur again releases the texture of the earlier render.
        var shown = Commands.Find("StartPromo/blurUI").GetComponent<RawImage>();
        var first = shown.texture;
        StartPromo.Show();
        Commands.Step(3);
        // After the banner's blur is rendered again, the earlier texture compares equal to null,
        // which is how a destroyed Unity object reads, and a new texture is shown.
        Assert.True(first == null && shown.texture != null);

        Object.DestroyImmediate(Camera.main.GetComponent<StaticBlurUICamera>());
        HostRun.Do("tap btnSettings");
        Commands.Wait(0.5f);
        // Without the blur component, the window background is a dim colour overlay at 0.75 alpha
        // instead of a render.
        Assert.Contains("UI_SETTINGS/staticBlurUI : [rawimage color 0,0,0,0.75]", HostRun.Screen());
        Assert.True(Commands.Find("UI_SETTINGS/pnlSettings").activeInHierarchy);
        HostRun.Do("tap pnlSettings/btnClose");
        Commands.Wait(0.5f);
        // Closing the window removes the overlay.
        Assert.DoesNotContain("UI_SETTINGS/staticBlurUI", HostRun.Screen());

        // A menu that never had a blur camera: the window still opens over the overlay.
        typeof(StaticBlurUICamera).GetField("_main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        HostRun.Do("tap btnSettings");
        Assert.True(Commands.Find("UI_SETTINGS/pnlSettings").activeInHierarchy);
    }

    [Fact]
    public void SamplesRunInTheirScene() {
        HostRun.StartToMenu();
        HostRun.Do("scene Samples");
        Commands.Wait(0.2f);
        var screen = HostRun.Screen();
        Assert.Contains("[gui label \"Hello scene 2\"", screen);
        Assert.Contains("Prefab name is \"Explosion\"", screen);
        Assert.Contains("[gui texture \"crosshair\" at 935,515 50x50]", screen);
        Assert.True(T("crate1/whole").gameObject.activeInHierarchy);

        HostRun.Do("click 340 50");
        Assert.Contains("Prefab name is \"Fireball\"", HostRun.Screen());
        HostRun.Do("click 100 50");
        HostRun.Do("click 100 50");
        Assert.Contains("Prefab name is \"Sparks\"", HostRun.Screen());
        HostRun.Do("click 130 124");
        // After the light control is clicked, the sun's intensity is 0.25.
        Assert.Equal(0.25f, T("Sun").GetComponent<Light>().intensity, 2);
        HostRun.Do("click 60 175");
        HostRun.Do("click 960 700");
        var effect = Commands.Find("Sparks(Clone)").transform;
        Assert.Equal(3f, effect.position.y, 2);
        Assert.True(T("crate1/pieces").gameObject.activeInHierarchy);
        Assert.False(T("crate2/pieces").gameObject.activeInHierarchy);
        var cube = T("FSP_Samples/Cube").position;
        var floater = T("FSP_Samples/Floater").position;
        Commands.Wait(3.1f);
        // About three seconds in, the sparks effect is gone while projectiles are still alive.
        // After 2.5 seconds more all projectiles are gone too.
        Assert.Equal((0, true), (Live("Sparks(Clone)"), Live("Projectile(Clone)") > 0));
        Commands.Wait(2.5f);
        Assert.Equal(0, Live("Projectile(Clone)"));
        Assert.True(T("FSP_Samples/Cube").position.x > cube.x + 20);
        Assert.NotEqual(floater, T("FSP_Samples/Floater").position);
        HostRun.Do("key R");
        // The R key puts crate1 back together.
        Assert.True(T("crate1/whole").gameObject.activeInHierarchy);

        var nested = Object.Instantiate(Commands.Find("NestedExample").GetComponent<NestedExample>());
        var entry = nested.list[0].nested[0];
        // An instantiated copy keeps the nested serialized data: one list entry whose first nested
        // item has myBool set and points to Cube.
        Assert.Equal((1, true, "Cube"), (nested.list.Length, entry.myBool, entry.myGameObject.name));

        HostRun.Do("tap Canvas/btnMenu");
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
