// Stand-in for BreakableV2 (breakable objects asset): a hard enough hit swaps the whole object for its pieces; Reset puts it back whole.
using UnityEngine;

public class BreakableV2 : MonoBehaviour {
    public GameObject whole;
    public GameObject pieces;
    public float breakVelocity = 5f;
    public bool isBroken;
    Transform[] parts;
    Vector3[] positions;
    Quaternion[] rotations;

    void Awake() {
        parts = pieces ? pieces.GetComponentsInChildren<Transform>(true) : new Transform[0];
        positions = new Vector3[parts.Length];
        rotations = new Quaternion[parts.Length];
        for (int i = 0; i < parts.Length; i++) { positions[i] = parts[i].localPosition; rotations[i] = parts[i].localRotation; }
        Show();
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.relativeVelocity.magnitude >= breakVelocity) Break();
    }

    public void Break() {
        if (isBroken) return;
        isBroken = true;
        Show();
    }

    public void Reset() {
        isBroken = false;
        for (int i = 0; i < parts.Length; i++) {
            if (!parts[i]) continue;
            parts[i].localPosition = positions[i];
            parts[i].localRotation = rotations[i];
            var rb = parts[i].GetComponent<Rigidbody>();
            if (rb) { rb.velocity = Vector3.zero; rb.angularVelocity = Vector3.zero; }
        }
        Show();
    }

    void Show() {
        if (whole) whole.SetActive(!isBroken);
        if (pieces) pieces.SetActive(isBroken);
    }
}
