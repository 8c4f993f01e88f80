/*
 * Checks in-match components by starting real matches through HostRun and inspecting transforms,
 * materials, layers and physics state. StartAi enters a bot match from the menu. OnlineMatch
 * enters a classic online match, joins five simulated clients, gives cars to the named ones and
 * returns the controller whose player is named Ann. Hit feeds a synthetic collision, built from a
 * car's collider and its forward vector times a speed, into a target's OnCollisionEnter, so break
 * thresholds can be probed without driving. The remote-car tests push poses through
 * PhotonServer.RemoteSerialize or the online move command and time how the car follows them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameComponentsTests {
    static GameInit Init { get { return GameInit.main; } }

    static void StartAi() {
        HostRun.Do("tap UI_MENU/pnlMenuPlay/btnPlay");
        HostRun.Do("tap btnModesAI/button");
        Commands.Wait(3);
    }

    /// <summary>An online match with five others, the named ones' cars entered; answers Ann's car.</summary>
    static RCCCarControllerV2 OnlineMatch(params string[] cars) {
        HostRun.StartToMenu();
        HostRun.Do("tap UI_MENU/pnlMenuPlay/btnPlay");
        HostRun.Do("tap btnModesClassic/button");
        Commands.Wait(3);
        foreach (var n in new[] { "Ann", "Bob", "Cid", "Dan", "Eve" }) HostRun.Do("online join " + n);
        Commands.Wait(3);
        foreach (var n in cars) HostRun.Do("online car " + n);
        // First throws if no controller carries Ann's name, for example when the join or car
        // commands did not take.
        return Init.targetsCarController.First(x => x.playerData.player.name == "Ann");
    }

    static void Hit(Component target, RCCCarControllerV2 car, float speed) {
        // The relative velocity is the car's forward direction scaled by speed, so only speed
        // decides whether the hit counts as hard enough.
        Runtime.Send(target.gameObject, "OnCollisionEnter", new Collision(car.GetComponent<Collider>(), car.transform.forward * speed));
    }

    /// <summary>
    /// Distance-based comparison with a default tolerance of 0.05 units.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) {
        Assert.True(Vector3.Distance(expected, actual) <= within, expected + " vs " + actual);
    }

    [Fact]
    public void InGameComponentsWorkAsTheMatchRuns() {
        HostRun.StartToMenu();
        // Showroom: the car's lights are on, their flares dim with the camera's distance.
        var light = Object.FindObjectOfType<CarLight>();
        float d = Vector3.Distance(light.transform.position, Camera.main.transform.position);
        Assert.InRange(d, 0.01f, 25f);
        // The flare dims linearly from 1 at the camera to 0.55 at 25 units; at d = 10 that is 1 -
        // 0.45 × 0.4 = 0.82.
        Assert.Equal(Mathf.Lerp(1f, 0.55f, d / 25f), light.GetComponent<LensFlare>().brightness, 3);
        var rear = Object.FindObjectOfType<RearLensFlare>().transform;
        float r = Vector3.Distance(rear.position, Camera.main.transform.position);
        // The rear flare falls off with the squared distance: r = 5 gives 1 - 25/70 ≈ 0.643, and
        // from √70 ≈ 8.37 units on the clamp holds it at 0.
        Assert.Equal(Mathf.Clamp(1f - r * r / 70f, 0f, 1f), rear.GetComponent<LensFlare>().brightness, 3);
        // A light without the optional shadow projector still switches.
        Inspector.Set(light, "_ligth", null).SetActive(false);
        Assert.False(light.gameObject.activeSelf);

        Settings.SaveGraphics(Settings.GraphicLevels.HIGH);
        StartAi();
        var player = Init.playerTransform;
        var radar = Radar.main;
        // The radar viewport is 0.28 of the screen height tall and is narrowed by height/width so
        // it is square in pixels; on 1920×1080 the width is 0.1575, which is 302.4 pixels, the
        // same as its height.
        Assert.Equal(new Rect(0.02f, 0.7f, 0.28f * Screen.height / Screen.width, 0.28f), radar.radarCam.GetComponent<Camera>().rect);
        // The radar camera hovers 100 units above the player, the player arrow sits at 10 and each
        // enemy arrow at 5, while each radar target tracks its enemy within 0.5.
        Near(new Vector3(player.position.x, 100f, player.position.z), radar.radarCam.transform.position);
        Near(new Vector3(player.position.x, 10f, player.position.z), Commands.Find("PlayerArrow").transform.position);
        for (int i = 0; i < radar.transformEnemies.Count; i++) {
            var enemy = radar.transformEnemies[i];
            Near(enemy.position, radar.target[i].transform.position, 0.5f);
            Near(new Vector3(enemy.position.x, 5f, enemy.position.z), enemy.Find("EnemyArrow").position);
        }
        var behind = Camera.main.transform.position - player.position;
        // The chase camera must sit 4 to 8 units behind the player along the player's forward
        // axis.
        Assert.InRange(Vector3.Dot(behind, player.forward), -8f, -4f);
        var scores = Commands.Find("pnlDashboard/txtScores").GetComponent<UnityEngine.UI.Text>();
        Assert.InRange(scores.color.a, 0f, 0.5f);

        // Steering turns the calipers; driving through the dust trigger shows its debris a moment.
        HostRun.Do("key RightArrow 0.2");
        var caliper = player.GetComponentInChildren<WheelCaliper>();
        // A fifth of a second of right steering turns the caliper to 35 degrees of yaw, within 1
        // degree.
        Assert.Equal(35f, caliper.transform.localRotation.eulerAngles.y, 1);
        var dust = Commands.Find("Debris/Dust");
        // Drives forward in tenth-of-a-second presses, at most 30 of them, until the dust trigger
        // fires; the debris is gone again 1.2 seconds later.
        for (int i = 0; i < 30 && !dust.activeSelf; i++) HostRun.Do("key UpArrow 0.1");
        Assert.True(dust.activeSelf);
        Commands.Wait(1.2f);
        Assert.False(dust.activeSelf);

        // Slow motion: a drifting shot at a fifth of the speed without HUD or nicknames, then back.
        RCCCarCamera.instance.SlowMotion();
        Commands.Step(1);
        // Time scale drops to 0.2 after one step and is back to 1 after 4.1 seconds, with the HUD
        // and radar restored.
        Assert.Equal(0.2f, Time.timeScale);
        Assert.False(Commands.Find("UI_GAME/pnlHUD").activeSelf);
        Assert.Contains("CAR_UI : [group alpha 0]", HostRun.Screen());
        Commands.Wait(4.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Commands.Find("UI_GAME/pnlHUD").activeSelf && radar.gameObject.activeSelf);
        Assert.DoesNotContain("[group alpha 0]", HostRun.Screen());

        // A wrecked car detonates, burns, sheds its hinged parts; the camera and radar move on.
        var bumper = player.Find("Bumper").gameObject;
        Assert.NotNull(bumper.transform.parent);
        float bumperY = bumper.transform.position.y;
        // Damage of 1000 wrecks the car; 0.6 seconds is enough for the explosion, burning
        // particles and the unparented bumper to appear.
        Init.playerController.Damage(1000, null);
        Commands.Wait(0.6f);
        var blast = player.GetComponentInChildren<Explosion>();
        Assert.True(blast.gameObject.activeInHierarchy);
        Assert.Equal(Color.black, blast.y);
        Assert.True(player.GetComponentsInChildren<ParticleSystem>().All(p => p.isPlaying));
        Assert.Null(bumper.transform.parent);
        Assert.InRange(bumper.transform.position.y - bumperY, 1f, 2f);   // one nudge of 45 units/s for a frame
        // The camera moves to another car, and both its cached rigidbody and the radar's player
        // transform follow that car.
        Assert.NotSame(player, RCCCarCamera.instance.playerTransform);
        Assert.Same(RCCCarCamera.instance.playerTransform.GetComponent<Rigidbody>(), RCCCarCamera.instance.playerRigidbody);
        Assert.Same(RCCCarCamera.instance.playerTransform, radar.transformPlayer);
        Commands.Wait(5);
        // Unity's overloaded bool is false once the detached bumper has been destroyed.
        Assert.False(bumper);
    }

    [Fact]
    public void ArenaObjectsBreakOnlyUnderAHardEnoughHit() {
        HostRun.StartToMenu();
        StartAi();
        var car = Init.playerController;
        var building = Object.FindObjectOfType<DestroyBuilding>();
        var pipes = building.pipesControllers;
        // A hit at 0.4 leaves a pipe intact; 2 breaks each pipe it hits, swapping original for
        // destructed.
        Hit(pipes[0], car, 0.4f);
        Assert.False(pipes[0].destroyed);
        for (int i = 0; i < 4; i++) Hit(pipes[i], car, 2f);
        Assert.True(pipes[3].destroyed && pipes[3].destructed.activeSelf && !pipes[3].original.activeSelf);
        // With five pipes broken the building still stands; the sixth switches it to its
        // destructed object and marks every pipe destroyed.
        Assert.True(building.original.activeSelf);
        Hit(pipes[9], car, 2f);
        Assert.True(building.original.activeSelf);
        Hit(pipes[4], car, 2f);
        Assert.False(building.original.activeSelf);
        Assert.True(building.destructed.activeSelf);
        Assert.True(pipes.All(p => p.destroyed));

        var fence = Object.FindObjectOfType<PreDestructedObjects>();
        var board = fence.GetComponentsInChildren<ChildCollider>().First();
        Assert.True(fence.rigids.All(x => x.isKinematic));
        // The rigidbody velocity is set alongside each hit's speed: at 2 every fence rigidbody
        // stays kinematic, at 6 all are released, and 5.1 seconds later no ChildCollider remains.
        car.GetComponent<Rigidbody>().velocity = Vector3.forward * 2f;
        Hit(board, car, 2f);
        Assert.True(fence.rigids.All(x => x.isKinematic));
        car.GetComponent<Rigidbody>().velocity = Vector3.forward * 6f;
        Hit(board, car, 6f);
        Assert.True(fence.rigids.All(x => !x.isKinematic));
        Commands.Wait(5.1f);
        Assert.Empty(fence.GetComponentsInChildren<ChildCollider>());

        var barrels = Object.FindObjectOfType<BreakableObjectManager>();
        var barrel = barrels.BreakableObjects[0].GetComponent<BreakableV2>();
        // A hit at 8 breaks the barrel into pieces; setting REPAIR restores it within one step and
        // the flag is cleared.
        Hit(barrel, car, 8f);
        Assert.True(barrel.pieces.activeSelf);
        barrels.REPAIR = true;
        Commands.Step(1);
        Assert.True(barrel.whole.activeSelf && !barrel.pieces.activeSelf);
        Assert.False(barrels.REPAIR);
    }

    [Fact]
    public void RadarKeepsFarEnemiesOnItsRimAndGreysWrecks() {
        HostRun.StartToMenu();
        StartAi();
        var radar = Radar.main;
        var enemy = radar.transformEnemies[0];
        var colour = radar.target[0].GetComponent<Renderer>().material.color;
        Assert.Equal(0.9f, colour.a, 3);
        // Colours cycle through six entries by listID, so listID 7 uses index 1, and the alpha is
        // 0.9.
        Assert.Equal(radar.enemyArrowColors[enemy.GetComponent<RCCCarControllerV2>().playerData.player.listID % 6], colour);
        // Disabling control keeps the enemy where it is placed; 100 units away it leaves the radar
        // range, its target turns invisible, and a border marker appears 40 units from the player
        // while the second enemy stays visible.
        enemy.GetComponent<RCCCarControllerV2>().canControl = false;
        enemy.position = radar.transformPlayer.position + new Vector3(100, 0, 0);
        Commands.Step(2);
        Assert.Equal(GameContent.LayerInvisible, radar.target[0].layer);
        Assert.Equal(GameContent.LayerRadar, radar.borders[0].layer);
        Assert.Equal(40f, Vector3.Distance(radar.borders[0].transform.position, radar.transformPlayer.position), 2);
        Assert.Equal(GameContent.LayerRadar, radar.target[1].layer);

        // A wrecked enemy's target turns grey with alpha 0.9 and stays in the enemy list.
        enemy.GetComponent<RCCCarControllerV2>().Damage(1000, null);
        Commands.Step(2);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.9f), radar.target[0].GetComponent<Renderer>().material.color);
        Assert.Equal(5, radar.transformEnemies.Count);
    }

    [Fact]
    public void RemoteCarsSendTheirPoseAndAMoveCommandGlidesOneThere() {
        var ann = OnlineMatch("Ann");
        // Reads the "[at x,y,z " field from the show output for the car's pointDetonation child.
        string At() { return HostRun.Do("show " + Commands.Path(ann.gameObject) + "/pointDetonation"); }
        // It stays at its spawn pose (17.32, 0, 10), then glides to where its client moved it.
        Commands.Wait(1);
        Assert.Contains("[at 17.32,0,10 ", At());
        HostRun.Do("online move Ann 25 10");
        // Takes the x value after "[at " and parses it with the invariant culture so the decimal
        // point is read the same in every locale; mid-glide it lies between 18 and 24.
        var x = float.Parse(At().Split(new[] { "[at " }, 2, System.StringSplitOptions.None)[1].Split(',')[0], System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(x, 18f, 24f);
        Commands.Wait(2);
        Assert.Contains("[at 25,0,10 ", At());
    }

    [Fact]
    public void RemoteCarsGlideToTheirReceivedPoseAndSnapWhenFarOrPaused() {
        var ann = OnlineMatch("Ann", "Bob", "Cid", "Dan", "Eve");
        int view = ann.GetComponent<PhotonView>().viewID;
        var start = ann.transform.position;
        // One step covers only 0.5 to 3 of the 10 units, while the steer angle of 20 applies at
        // once; two seconds later x is within 0.1 of the target.
        PhotonServer.RemoteSerialize(view, start + new Vector3(10, 0, 0), Quaternion.identity, 20f);
        Commands.Step(1);
        float moved = ann.transform.position.x - start.x;
        Assert.InRange(moved, 0.5f, 3f);
        Assert.Equal(20f, ann.FrontLeftWheelCollider.steerAngle);
        Commands.Wait(2);
        Assert.Equal(start.x + 10, ann.transform.position.x, 1);

        // A pose 40 units off is not glided to: the car snaps there exactly within one step.
        PhotonServer.RemoteSerialize(view, start + new Vector3(40, 0, 0), Quaternion.identity, 0f);
        Commands.Step(1);
        Assert.Equal(start + new Vector3(40, 0, 0), ann.transform.position);

        // After PauseInterpolation the next pose snaps in place; 0.3 seconds later gliding
        // resumes, so the move back toward 30 is still between 31 and 34.9 after one step.
        ann.GetComponent<PlayerSync>().PauseInterpolation();
        PhotonServer.RemoteSerialize(view, start + new Vector3(35, 0, 0), Quaternion.identity, 0f);
        Commands.Step(1);
        Near(start + new Vector3(35, 0, 0), ann.transform.position, 0.01f);
        Commands.Wait(0.3f);
        PhotonServer.RemoteSerialize(view, start + new Vector3(30, 0, 0), Quaternion.identity, 0f);
        Commands.Step(1);
        Assert.InRange(ann.transform.position.x - start.x, 31f, 34.9f);
    }
}
