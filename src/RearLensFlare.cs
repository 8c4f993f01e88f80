using UnityEngine;

public class RearLensFlare : MonoBehaviour {

    LensFlare lf;
    float startBrightness;
    float distance;

    // Use this for initialization
    void Start() {
        lf = GetComponent<LensFlare>();
        startBrightness = lf.brightness;
    }

    // Update is called once per frame
    void Update() {
        distance = Vector3.Distance(Camera.main.transform.position, transform.position);
        // Brightness falls with the square of distance. With startBrightness 1 the flare is gone beyond about
        // 8.4 units (sqrt 70).
        lf.brightness = Mathf.Clamp(startBrightness-distance*distance/70, 0, startBrightness);
    }

}
