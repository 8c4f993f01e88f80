/*
 * Fades a lens flare as the camera moves away, and switches an optional shadow projector and
 * material switcher along with the object. Start caches the flare, the main camera's transform and
 * the flare's starting brightness, which serves as the maximum. It also builds five distance
 * bands. LateUpdate then rescales the brightness from that maximum every frame.
 * SetLensFlaresBrightness writes to the flare, so it can only run after Start has cached it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarLight : MonoBehaviour
{
    LensFlare _lensFlare;

    [Header("Additional(not necessary)")]
    [SerializeField] ShadowProjector _ligth;
    [SerializeField] LightsChangeMaterial changeMaterial;

    Transform transformCamera;
    /// <summary>
    /// Reference brightness that every band factor multiplies; SetLensFlaresBrightness replaces it,
    /// so later fading scales from the new value.
    /// </summary>
    float maxBrightness;

    List<LensLerp> lensLerp;

    /// <summary>
    /// Opacity is written to the projector, when one is assigned, before the object is toggled, so it
    /// is set even when the light is switched off.
    /// </summary>
    public void SetActive(bool active, float intensity)
    {
        if (_ligth != null) _ligth.ShadowOpacity = intensity;
        gameObject.SetActive(active);

        if (changeMaterial != null) changeMaterial.Enable(active);
    }

    public void SetActive(bool active)
    {
        // Keeps the projector's current opacity; with no projector the 0 is passed on but never
        // written anywhere.
        SetActive(active, _ligth != null ? _ligth.ShadowOpacity : 0f);
    }

    public void SetLensFlaresBrightness(float value)
    {
        _lensFlare.brightness = value;
        maxBrightness = value;
    }

    void Start()
    {
        _lensFlare = GetComponent<LensFlare>();

        transformCamera = Camera.main.transform;
        maxBrightness = _lensFlare.brightness;

        // The bands join end to end, so any distance in (0, 170] falls in exactly one band, and
        // the factors drop from 1 to 0.11 of the maximum.
        lensLerp = new List<LensLerp>
        {
            new LensLerp(new Vector2(0, 25),new Vector2(1f,0.55f)),
            new LensLerp(new Vector2(25, 50),new Vector2(0.55f,0.44f)),
            new LensLerp(new Vector2(50, 75),new Vector2(0.44f,0.33f)),
            new LensLerp(new Vector2(75, 130),new Vector2(0.33f,0.22f)),
            new LensLerp(new Vector2(130, 170), new Vector2(0.22f,0.11f))
        };
    }

    void LateUpdate()
    {
        float distance = Vector3.Distance(transform.position, transformCamera.position);
        for (int i = 0; i < lensLerp.Count; i++)
        {
            // Lower bound exclusive, upper inclusive. Example: at distance 37.5 the 25–50 band
            // gives t = 0.5, so brightness = lerp(0.55, 0.44, 0.5) × max = 0.495 × max. At 0 or
            // beyond 170 no band matches and last frame's brightness stays.
            if(distance > lensLerp[i].distanceRange.x && distance <= lensLerp[i].distanceRange.y)
            {
                _lensFlare.brightness = Mathf.Lerp(maxBrightness * lensLerp[i].brightnessRange.x, maxBrightness * lensLerp[i].brightnessRange.y, (distance-lensLerp[i].distanceRange.x)/ (lensLerp[i].distanceRange.y - lensLerp[i].distanceRange.x ));
            }
        }
    }

    private class LensLerp
    {
        public Vector2 distanceRange;
        public Vector2 brightnessRange;

        public LensLerp(Vector2 distance, Vector2 brightness)
        {
            distanceRange = distance;      
            brightnessRange = brightness;      
        }
    }
}
