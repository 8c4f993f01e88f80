// Stand-in for the fire_wiggle flame script: fire_k (0..1) scales the flame, which flickers around that size.
using UnityEngine;

public class fire_wiggle : MonoBehaviour {
    public float fire_k = 1f;
    public float wiggle = 0.1f, speed = 8f;
    Vector3 baseScale;

    void Awake() { baseScale = transform.localScale; }

    void Update() {
        float k = Mathf.Clamp01(fire_k);
        transform.localScale = baseScale * k * (1f + wiggle * Mathf.Sin(Time.time * speed));
    }
}
