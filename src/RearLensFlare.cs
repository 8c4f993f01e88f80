using UnityEngine;

public class RearLensFlare : MonoBehaviour {

    LensFlare lf;
    float sb;
    float distance;

    // Use this for initialization
    void Start() {
        lf = GetComponent<LensFlare>();
        sb = lf.brightness;
    }

    // Update is called once per frame
    void Update() {
        distance = Vector3.Distance(Camera.main.transform.position, transform.position);
        // Brightness falls with the square of distance. With sb 1 the flare is gone beyond about
        // 8.4 units (sqrt 70).
        lf.brightness = Mathf.Clamp(sb-distance*distance/70, 0, sb);
    }

}
