// Stand-in for Realistic Car Controller V2 as this project modified it (RCCCarControllerV2, RCCUIController, RCCCamManager): plain arcade driving, contact damage and crash.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// playerData (the project's PlayerData, kept on the car's PlayerInfo) and Customization (CUSTOMIZATION) are project types this assembly cannot name, hence dynamic.
public class RCCCarControllerV2 : MonoBehaviour {
    static readonly List<RCCCarControllerV2> cars = new List<RCCCarControllerV2>();
    public static Image HealthBar;
    public static TMPro.TMP_Text SpeedText;

    public bool canControl, mobileController, DerbyMode, restartDashBoard, enableBar;
    public bool isBoom; // set when the car explodes; hinged parts (FinishHingeJoint) then fly off
    public RCCUIController gasPedalUI, brakePedalUI, leftArrowUI, rightArrowUI;
    public WheelCollider FrontLeftWheelCollider, FrontRightWheelCollider;
    public ParticleSystem[] exhaustGas = new ParticleSystem[0];
    public List<Rigidbody> hjRbs = new List<Rigidbody>();
    public AudioSource engineSound, skidSound;
    public float maxSoundVolume = 1f;
    public float maxSpeed = 120f, maxReverseSpeed = 30f, acceleration = 8f, brakeForce = 15f, steerAngle = 35f, wheelBase = 2.6f;
    public float collisionRadius = 1.6f, minImpactSpeed = 2f, damageMultiplier = 1.5f;
    public float gasInput, brakeInput, steerInput;

    float forwardSpeed;
    Vector3 lastPos, measured;
    bool crashed, seenAlive;
    dynamic data;
    readonly HashSet<RCCCarControllerV2> touching = new HashSet<RCCCarControllerV2>();

    public float speed { get { return Velocity.magnitude * 3.6f; } }
    Vector3 Velocity { get { return canControl || crashed ? transform.forward * forwardSpeed : measured; } }

    public dynamic playerData {
        get { Component info = GetComponent("PlayerInfo"); return info ? ((dynamic)info).data : data; }
        set { Component info = GetComponent("PlayerInfo"); if (info) ((dynamic)info).data = value; else data = value; }
    }
    public dynamic Customization { get { return Find("CUSTOMIZATION"); } }
    dynamic Player { get { var d = playerData; return d == null ? null : d.player; } }

    Component Find(string typeName) {
        return GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.GetType().Name == typeName);
    }

    void OnEnable() { if (!cars.Contains(this)) cars.Add(this); lastPos = transform.position; }
    void OnDisable() { cars.Remove(this); touching.Clear(); }

    void Update() {
        ReadInputs();
        var p = Player;
        if (p != null && !crashed) {
            int h = (int)p.Health;
            if (h > 0) seenAlive = true;
            else if (seenAlive) CarCrash();
        }
        if (engineSound) {
            engineSound.volume = maxSoundVolume * Mathf.Lerp(0.3f, 1f, gasInput);
            engineSound.pitch = Mathf.Lerp(0.8f, 2f, speed / maxSpeed);
        }
        if (skidSound) skidSound.volume = brakeInput > 0 && speed > 20f ? maxSoundVolume : 0f;
        if (restartDashBoard && SpeedText) SpeedText.text = Mathf.RoundToInt(speed).ToString();
        if (p != null) HealthBarSystem((int)p.Health);
    }

    // The player's car (RCCCamManager's target) is driven by the keyboard (arrows/WASD) or the mobile pedals unless DerbyMode;
    // other cars keep the inputs their driver (bot code) writes. Without control all inputs are released.
    void ReadInputs() {
        if (!canControl || crashed) { gasInput = brakeInput = steerInput = 0f; return; }
        if (DerbyMode || !RCCCamManager.instance || RCCCamManager.instance.target != transform) return;
        gasInput = Key(KeyCode.UpArrow, KeyCode.W) || Pressed(gasPedalUI) ? 1f : 0f;
        brakeInput = Key(KeyCode.DownArrow, KeyCode.S) || Pressed(brakePedalUI) ? 1f : 0f;
        steerInput = (Key(KeyCode.RightArrow, KeyCode.D) || Pressed(rightArrowUI) ? 1f : 0f) - (Key(KeyCode.LeftArrow, KeyCode.A) || Pressed(leftArrowUI) ? 1f : 0f);
    }
    static bool Key(KeyCode a, KeyCode b) { return Input.GetKey(a) || Input.GetKey(b); }
    static bool Pressed(RCCUIController c) { return c && c.pressing; }

    void FixedUpdate() {
        float dt = Time.fixedDeltaTime;
        Vector3 pos = transform.position;
        measured = dt > 0 && (pos - lastPos).magnitude < 100f * dt ? (pos - lastPos) / dt : Vector3.zero;
        if (Simulated) Drive(dt);
        lastPos = transform.position;
        CheckContacts();
    }

    void Drive(float dt) {
        float v = forwardSpeed;
        v += acceleration * gasInput * dt;
        if (brakeInput > 0) v -= (v > 0.5f ? brakeForce : acceleration * 0.5f) * brakeInput * dt;
        if (gasInput == 0 && brakeInput == 0) v = Mathf.MoveTowards(v, 0f, (crashed ? 6f : 2f) * dt);
        v = Mathf.Clamp(v, -maxReverseSpeed / 3.6f, maxSpeed / 3.6f);
        float steer = steerInput * steerAngle;
        transform.Rotate(0f, v / wheelBase * Mathf.Tan(steer * Mathf.Deg2Rad) * Mathf.Rad2Deg * dt, 0f, Space.World);
        transform.position += transform.forward * v * dt;
        forwardSpeed = v;
        if (FrontLeftWheelCollider) FrontLeftWheelCollider.steerAngle = steer;
        if (FrontRightWheelCollider) FrontRightWheelCollider.steerAngle = steer;
        var rb = GetComponent<Rigidbody>();
        if (rb) rb.velocity = Velocity;
    }

    // Cars are circles of collisionRadius on the ground plane: entering contact deals damage from each car's speed towards the other
    // (wrecks take and deal none); overlaps are pushed apart, moving only the cars simulated here.
    void CheckContacts() {
        cars.RemoveAll(c => !c);
        foreach (var o in cars.ToList()) {
            if (o == this || o.GetInstanceID() < GetInstanceID()) continue;
            Vector3 d = o.transform.position - transform.position; d.y = 0f;
            float min = collisionRadius + o.collisionRadius, dist = d.magnitude;
            if (dist > min + 0.5f) { touching.Remove(o); continue; }
            if (dist >= min) continue;
            Vector3 n = dist > 0.001f ? d / dist : transform.forward;
            if (touching.Add(o) && !crashed && !o.crashed) Impact(o, n);
            bool a = Simulated, b = o.Simulated;
            Vector3 push = n * (min - dist) * (a && b ? 0.5f : 1f);
            if (a) transform.position -= push;
            if (b) o.transform.position += push;
        }
    }
    bool Simulated { get { return canControl || forwardSpeed != 0f; } }

    void Impact(RCCCarControllerV2 o, Vector3 n) {
        float mine = Mathf.Max(Vector3.Dot(Velocity, n), 0f), theirs = Mathf.Max(Vector3.Dot(o.Velocity, -n), 0f);
        if (mine + theirs < minImpactSpeed) return;
        if (mine > 0) forwardSpeed *= -0.25f;
        if (theirs > 0) o.forwardSpeed *= -0.25f;
        o.Damage(Mathf.RoundToInt(mine * damageMultiplier), this);
        Damage(Mathf.RoundToInt(theirs * damageMultiplier), o);
    }

    // Each hit advances the hinged parts' damage (FinishHingeJoint.DamageSystem) and the car's look (CUSTOMIZATION.Damage, 0..1).
    public void Damage(int amount, RCCCarControllerV2 attacker) {
        var p = Player;
        if (crashed || amount <= 0 || p == null) return;
        p.Health = (int)p.Health - amount;
        int health = (int)p.Health, full = (int)p.HealthFull;
        var a = attacker ? attacker.Player : null;
        if (a != null) a.damage = (int)a.damage + amount;
        gameObject.BroadcastMessage("DamageSystem", null, SendMessageOptions.DontRequireReceiver);
        HealthBarSystem(health);
        if (health <= 0) {
            if (a != null) a.Kills = (int)a.Kills + 1;
            CarCrash();
        }
        Component look = Find("CUSTOMIZATION");
        if (look && full > 0) ((dynamic)look).Damage(1f - Mathf.Clamp01((float)health / full));
    }

    public void HealthBarSystem(int health) {
        if (!enableBar || !HealthBar) return;
        var p = Player;
        int full = p != null ? (int)p.HealthFull : 0;
        HealthBar.fillAmount = full > 0 ? Mathf.Clamp01((float)health / full) : health > 0 ? 1f : 0f;
    }

    public void CarCrash() {
        if (crashed) return;
        crashed = true;
        isBoom = true;
        canControl = false;
        gasInput = brakeInput = steerInput = 0f;
        tag = "Destroyed";
        var p = Player;
        if (p != null) p.Health = 0;
        HealthBarSystem(0);
        foreach (var e in exhaustGas) if (e) e.Stop();
        if (engineSound) engineSound.Stop();
    }

    public void CarUIHide() { CarUI(0f); }
    public void CarUIShow() { CarUI(1f); }
    void CarUI(float alpha) { Component ui = Find("CAR_UI"); if (ui) ((dynamic)ui).SetTransition(alpha); }
}

public class RCCUIController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public bool pressing;
    public void OnPointerDown(PointerEventData eventData) { pressing = true; }
    public void OnPointerUp(PointerEventData eventData) { pressing = false; }
}

public class RCCCamManager : MonoBehaviour {
    public static RCCCamManager instance;
    public Transform target;
    void Awake() { instance = this; }
}
