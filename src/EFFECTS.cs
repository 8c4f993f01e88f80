using UnityEngine;

/// <summary>
/// Visual effects of one car: front and rear lights, fire and smoke after a crash, and the
/// detonation whose prefab depends on the graphics level.
/// </summary>
public class EFFECTS : MonoBehaviour {

    /// <summary>
    /// Same order as Settings.GraphicLevels: CarManager casts one into the other.
    /// </summary>
    public enum DETONATION_QUALITY { LOW, MEDIUM, HIGH }

    #region Settings

    [Header("LIGHTS")]
    [SerializeField] CarLightsManager lights;

    [Header("FIRE AND SMOKE")]
    [SerializeField] ParticleManager prefabFireSmoke;
    [SerializeField] Transform pointFireSmoke;
    [SerializeField] float fireDuration = 10f;

    [Header("DETONATION")]
    [SerializeField] GameObject[] prefabDetonation = new GameObject[3];
    [SerializeField] Transform pointDetonation;

    #endregion

    bool lightsEnabled = true;
    bool fireEnabled, smokeEnabled;
    ParticleManager fireSmoke;
    GameObject detonation;
    DETONATION_QUALITY detonationLoaded;

    public DETONATION_QUALITY DetonationQuality { get; set; }

    #region LIGHTS

    /// <summary>
    /// With lights disabled (low graphics) no light is switched on.
    /// </summary>
    public void LightsEnable(bool enable) {
        lightsEnabled = enable;
        if (!enable) {
            LightsFront(false);
            LightsRear(false);
        }
    }

    public void LightsFront(bool active) {
        if (lights) lights.frontLights.ForEach(x => { if (x) x.SetActive(active && lightsEnabled); });
    }

    public void LightsRear(bool active) {
        if (lights) lights.rearLights.ForEach(x => { if (x) x.SetActive(active && lightsEnabled); });
    }

    #endregion

    #region FIRE AND SMOKE

    /// <summary>
    /// Spawns the fire and smoke once per car, idle until the car crashes.
    /// </summary>
    public void FireSmokeLoad() {
        if (fireSmoke || !prefabFireSmoke) return;
        Transform point = pointFireSmoke ? pointFireSmoke : transform;
        fireSmoke = Instantiate(prefabFireSmoke, point.position, point.rotation);
        fireSmoke.transform.SetParent(point);
        fireSmoke.gameObject.SetActive(fireEnabled || smokeEnabled);
    }

    public void FireEnable(bool enable) {
        fireEnabled = enable;
        if (fireSmoke) fireSmoke.gameObject.SetActive(fireEnabled || smokeEnabled);
    }

    public void SmokeEnable(bool enable) {
        smokeEnabled = enable;
        if (fireSmoke) fireSmoke.gameObject.SetActive(fireEnabled || smokeEnabled);
    }

    #endregion

    #region DETONATION

    /// <summary>
    /// Spawns the hidden detonation of the current quality; a quality change replaces it.
    /// </summary>
    public void DetonationLoad() {
        if (detonation && detonationLoaded == DetonationQuality) return;
        if (detonation) Destroy(detonation);
        int q = (int)DetonationQuality;
        if (prefabDetonation == null || prefabDetonation.Length == 0) return;
        GameObject prefab = prefabDetonation[Mathf.Clamp(q, 0, prefabDetonation.Length - 1)];
        if (!prefab) return;
        Transform point = pointDetonation ? pointDetonation : transform;
        detonation = Instantiate(prefab, point.position, point.rotation);
        detonation.transform.SetParent(point);
        detonation.SetActive(false);
        detonationLoaded = DetonationQuality;
    }

    /// <summary>
    /// The car blew up: detonation, then fire and smoke where the graphics level allows them.
    /// </summary>
    public void Detonate() {
        if (detonation) {
            detonation.SetActive(true);
            foreach (ParticleSystem p in detonation.GetComponentsInChildren<ParticleSystem>()) p.Play();
        }
        if (fireSmoke && (fireEnabled || smokeEnabled)) fireSmoke.Play(fireDuration);
        LightsFront(false);
        LightsRear(false);
    }

    #endregion
}
