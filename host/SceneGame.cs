/*
 * Builds the match scene from code: root managers, the chase camera, the radar, and a canvas with
 * the in-game HUD, camera settings and finish table, each widget stored into its component's
 * field. RemoteCar and MoveCar let the host act for another Photon player, spawning that player's
 * car or moving its synced car. HostContacts produces contact events between cars and arena
 * colliders. Every FixedUpdate it tests each car against the non-car colliders by distance and
 * sends enter messages once per new touch.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Inspector;

/// <summary>
/// Scene 2: the derby match. GameInit with the roster, radar and chase camera; the in-game UI
/// (HUD, dashboard, camera settings, finish table). Arena and cars come from the bundles.
/// </summary>
public static partial class SceneGame {
    public static void Build() {
        Obj("CheckLevel", null, typeof(CheckLevel));
        Obj("GameInit", null, typeof(GameInit));
        Obj("PlayersPool", null, typeof(PlayersPool));
        Obj("RCCCamManager", null, typeof(RCCCamManager));
        // The Physics object carries HostContacts, whose FixedUpdate sends the car contact
        // messages for this scene.
        Obj("Physics", null, typeof(HostContacts));

        var cam = Obj("Main Camera", null, typeof(Camera), typeof(RCCCarCamera), typeof(RCCCarCameraConfig));
        // The MainCamera tag lets Camera.main find this camera.
        cam.tag = "MainCamera";
        var chase = cam.GetComponent<RCCCarCamera>();
        chase.ChangeTargetTime = 4f;
        var config = cam.GetComponent<RCCCarCameraConfig>();
        // The starting distance 7 lies within the settings slider's 3 to 12, and height 2.5 within
        // 1 to 6.
        config.distance = 7f; config.height = 2.5f;

        Radar();
        var canvas = Panel("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster));
        // Hud returns its CAMERA button so that CameraSettings can store it as its open button.
        var btnOpen = Hud(canvas);
        CameraSettings(canvas, btnOpen);
        Finish(canvas);
        // Called last, once every object of the scene exists.
        HostSetup.Finish();
    }

    /// <summary>Another online player's client has loaded the match: its car arrives through Photon.</summary>
    public static bool RemoteCar(string nickName) {
        // Matches by nickname among non-local players; if nicknames repeat, the first match wins.
        var p = PhotonNetwork.playerList.FirstOrDefault(x => !x.IsLocal && x.NickName == nickName);
        // Returns false when no such player exists, no GameInit.main is set, or CORE.InGame is
        // false.
        if (p == null || !GameInit.main || !CORE.InGame) return false;
        Vector3 pos; Quaternion rot;
        // A negative pool ID is clamped to spawn slot 0, and the room's MaxPlayers is passed as
        // the slot count.
        GameInit.main.arenaManager.SpawnPoint(Mathf.Max(0, PlayersPool.GetID(p.ID)), PhotonNetwork.room.MaxPlayers, out pos, out rot);
        // The car is chosen by player ID modulo the car count. With 3 cars, player 5 gets CARS[2].
        return PhotonServer.RemoteInstantiate(p, CONTENT.CARS[p.ID % CONTENT.CARS.Count], pos, rot);
    }

    /// <summary>That player's car stands at X, Z on its own client, which sends the pose through Photon.</summary>
    public static bool MoveCar(string nickName, float x, float z) {
        // Takes the first PlayerSync view that is not owned locally and whose owner has that
        // nickname.
        var v = Object.FindObjectsOfType<PlayerSync>().Select(s => s.photonView).FirstOrDefault(p => !p.isMine && p.owner != null && p.owner.NickName == nickName);
        if (!v) return false;
        // Only X and Z change; Y is kept from the car's current position.
        PhotonServer.RemoteMove(v.viewID, new Vector3(x, v.transform.position.y, z));
        return true;
    }

    static void Radar() {
        var radar = Obj("Radar", null, typeof(Radar)).GetComponent<Radar>();
        // The arrow prefab is an asset, given a single material named arrow.
        var arrow = Asset("RadarArrow", null, typeof(MeshFilter), typeof(MeshRenderer));
        arrow.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = "arrow" } };
        radar.arrowPrefab = arrow;
        radar.enemyArrowColors = new[] { Color.red, Color.yellow, Color.magenta, Color.cyan, Color.blue, Color.green };
        radar.mainArrowColor = Color.white;
        radar.destructedArrow = Color.grey;
        radar.BGColor = new Color(0, 0, 0, 0.5f);
        radar.ArrowsTransparency = 0.9f;
        radar.RadarTransparency = 0.6f;
        radar.radarDistance = 40f; radar.backgroundScale = 80f; radar.arrowsScale = 4f;
        radar.posX = 0.02f; radar.posY = 0.7f; radar.radarScale = 0.28f;
        // The radar camera sits 100 units above the radar object and renders orthographically,
        // with cam set on its MainArrowFollow.
        var rcam = Obj("RadarCamera", radar.transform, typeof(Camera), typeof(MainArrowFollow));
        rcam.GetComponent<Camera>().orthographic = true;
        rcam.GetComponent<MainArrowFollow>().cam = true;
        rcam.transform.localPosition = new Vector3(0, 100, 0);
        radar.radarCam = rcam;
        radar.radarBG = Obj("RadarBG", radar.transform, typeof(SpriteRenderer));
        radar.helpTransform = Obj("helpTransform", radar.transform).transform;
        // The player's arrow is a separate root object; aim is set on its MainArrowFollow.
        var player = Obj("PlayerArrow", null, typeof(MeshFilter), typeof(MeshRenderer), typeof(MainArrowFollow));
        player.GetComponent<MainArrowFollow>().aim = true;
    }

    /// <summary>UI_GAME: main panel (settings button), HUD (pedals), dashboard (speed, health).</summary>
    static Button Hud(Transform canvas) {
        var ui = Obj("UI_GAME", canvas, typeof(UI_GAME)).GetComponent<UI_GAME>();
        var main = Panel("pnlMain", ui.transform);
        var open = Button("btnSettings", main, "CAMERA");
        var hud = Panel("pnlHUD", ui.transform);
        foreach (var p in new[] { "gasPedal", "brakePedal", "leftArrow", "rightArrow" })
            Panel(p, hud, typeof(Image), typeof(RCCUIController));
        var dash = Panel("pnlDashboard", ui.transform);
        // Speed text and health bar go into static fields of RCCCarControllerV2, so every car
        // controller shares them.
        RCCCarControllerV2.SpeedText = Text("txtSpeed", dash, "0");
        RCCCarControllerV2.HealthBar = Panel("imgHealth", dash, typeof(Image)).GetComponent<Image>();
        // Filled type makes the Image draw only the part given by its fillAmount.
        RCCCarControllerV2.HealthBar.type = Image.Type.Filled;
        var scores = Panel("txtScores", dash, typeof(Text), typeof(ScoresAnimation)).GetComponent<ScoresAnimation>();
        // The cast throws if the panel's transform is not a RectTransform.
        scores.rTrans = (RectTransform)scores.transform;
        scores.textComponent = scores.GetComponent<Text>();
        scores.description = "x"; scores.scores = 1; scores.duration = 3f;
        Set(ui, "pnlMain", main.gameObject);
        Set(ui, "pnlHUD", hud.gameObject);
        Set(ui, "pnlDashboard", dash.gameObject);
        return open;
    }

    /// <summary>
    /// The camera settings panel holds three sliders, each created with its minimum and maximum.
    /// </summary>
    static void CameraSettings(Transform canvas, Button open) {
        var s = Obj("UI_GAME_SETTINGS", canvas, typeof(UI_GAME_SETTINGS)).GetComponent<UI_GAME_SETTINGS>();
        var pnl = Panel("pnlSettings", s.transform);
        Set(s, "pnlSettings", pnl.gameObject);
        Set(s, "btnOpen", open);
        Set(s, "btnClose", Button("btnClose", pnl, "CLOSE"));
        Set(s, "btnReset", Button("btnReset", pnl, "RESET"));
        Set(s, "sliderDistance", Slider("sliderDistance", pnl, 3f, 12f));
        Set(s, "sliderHeight", Slider("sliderHeight", pnl, 1f, 6f));
        Set(s, "sliderAngle", Slider("sliderAngle", pnl, 0f, 3f));
    }

    static void Finish(Transform canvas) {
        var f = Obj("UI_GAME_FINISH", canvas, typeof(UI_GAME_FINISH)).GetComponent<UI_GAME_FINISH>();
        var pnl = Panel("pnlFinish", f.transform);
        Set(f, "pnlFinish", pnl.gameObject);
        var table = Panel("ranks", pnl);
        var ranks = new List<UI_RANK>();
        // Six rank rows, rank1 to rank6. Each row has four texts and a background image, set by
        // field name.
        for (int i = 1; i <= 6; i++) {
            var row = Panel("rank" + i, table, typeof(UI_RANK)).GetComponent<UI_RANK>();
            foreach (var field in new[] { "txtPosition", "txtName", "txtKills", "txtScores" }) Set(row, field, Text(field, row.transform));
            Set(row, "imgBG", Panel("imgBG", row.transform, typeof(Image)).GetComponent<Image>());
            ranks.Add(row);
        }
        Set(f, "ranks", ranks);
        foreach (var field in new[] { "txtPlace", "txtCash", "txtCoins", "txtExp" }) Set(f, field, Text(field, pnl));
        Set(f, "btnAccept", Button("btnAccept", pnl, "ACCEPT"));
    }
}

/// <summary>
/// The engine's contacts between cars and the arena's colliders (car against car is the car
/// controller's own): a car coming within its radius of a collider sends OnCollisionEnter, or
/// OnTriggerEnter for triggers, to both, once per touch.
/// </summary>
public class HostContacts : MonoBehaviour {
    /// <summary>
    /// Pairs of car body and other collider that were in range at the last check. A pair gets
    /// events only on the step it enters this set.
    /// </summary>
    readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    void FixedUpdate() {
        var cars = FindObjectsOfType<RCCCarControllerV2>();
        // Others are the enabled colliders that are neither wheels nor part of any car, so car
        // against car is never tested here.
        var others = FindObjectsOfType<Collider>().Where(c => c.enabled && !(c is WheelCollider) && !c.GetComponentInParent<RCCCarControllerV2>()).ToList();
        foreach (var car in cars) {
            var body = car.GetComponent<Collider>();
            // Cars without their own Collider are skipped.
            if (!body) continue;
            foreach (var c in others) {
                var key = (body, c);
                // Leaving range removes the pair, so coming back in fires the events again.
                if (!Near(c, car.transform.position, car.collisionRadius)) { touching.Remove(key); continue; }
                // Add returns false for a pair already touching. Pairs that ignore each other are
                // still added, so they stay silent until they leave range and return.
                if (!touching.Add(key) || Physics.GetIgnoreCollision(body, c)) continue;
                if (c.isTrigger) {
                    Runtime.Send(c.gameObject, "OnTriggerEnter", body);
                    Runtime.Send(car.gameObject, "OnTriggerEnter", c);
                    continue;
                }
                // Each side receives the relative velocity: the other collider gets v − rb and the
                // car gets rb − v, with a missing Rigidbody counting as zero. Example: a car
                // moving at (10,0,0) into a static wall gives the wall (10,0,0) and the car
                // (−10,0,0).
                var v = car.GetComponent<Rigidbody>() ? car.GetComponent<Rigidbody>().velocity : Vector3.zero;
                var rb = c.attachedRigidbody ? c.attachedRigidbody.velocity : Vector3.zero;
                Runtime.Send(c.gameObject, "OnCollisionEnter", new Collision(body, v - rb));
                // A collider on a child of a rigidbody also notifies the rigidbody's own object.
                if (c.attachedRigidbody && c.attachedRigidbody.gameObject != c.gameObject)
                    Runtime.Send(c.attachedRigidbody.gameObject, "OnCollisionEnter", new Collision(body, v - rb));
                Runtime.Send(car.gameObject, "OnCollisionEnter", new Collision(c, rb - v));
            }
        }
        // Pairs with a destroyed collider are dropped so the set keeps no dead keys.
        touching.RemoveWhere(k => !k.Item1 || !k.Item2);
    }

    /// <summary>
    /// Closest-point test. p is moved into the collider's local space, clamped to the box (or a
    /// unit cube for non-box colliders), mapped back to world, and measured against radius.
    /// Example: a 2×2×2 box at the origin with unit scale and p = (3,0,0) clamps to (1,0,0), a
    /// distance of 2.
    /// </summary>
    static bool Near(Collider c, Vector3 p, float radius) {
        var t = c.transform;
        var box = c as BoxCollider;
        Vector3 center = box ? box.center : Vector3.zero, half = (box ? box.size : Vector3.one) * 0.5f;
        var l = t.InverseTransformPoint(p) - center;
        var q = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
        return Vector3.Distance(t.TransformPoint(q + center), p) <= radius;
    }
}
