// Stand-in for bl_CameraOrbit (Lovatto): a menu camera orbiting its target, turned by mouse drag or auto-rotation, zoomed by CameraView.
using UnityEngine;

[System.Serializable]
public class CameraView {
    public bool changeZoom;
    public float zoom;
}

public class bl_CameraOrbit : MonoBehaviour {
    public static bl_CameraOrbit main;
    public Transform Target;
    public bool AutoRotate = true;
    public float Distance = 6f, MinDistance = 2f, MaxDistance = 12f;
    public float Yaw, Pitch = 15f, MinPitch = -10f, MaxPitch = 80f;
    public float AutoRotateSpeed = 10f, DragSpeed = 0.3f, LerpSpeed = 5f;
    float wantedDistance = -1f;
    Vector3 lastMouse;

    void Awake() { main = this; }

    // A view's zoom is added to the orbit distance (negative comes closer).
    public void SetCameraView(CameraView view) {
        if (wantedDistance < 0) wantedDistance = Distance;
        if (view != null && view.changeZoom) wantedDistance = Mathf.Clamp(wantedDistance + view.zoom, MinDistance, MaxDistance);
    }

    void LateUpdate() {
        if (wantedDistance < 0) wantedDistance = Distance;
        if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0)) {
            Vector3 d = Input.mousePosition - lastMouse;
            Yaw += d.x * DragSpeed;
            Pitch = Mathf.Clamp(Pitch - d.y * DragSpeed, MinPitch, MaxPitch);
        } else if (AutoRotate) Yaw += AutoRotateSpeed * Time.deltaTime;
        lastMouse = Input.mousePosition;
        Distance = Mathf.Lerp(Distance, wantedDistance, Mathf.Clamp01(LerpSpeed * Time.deltaTime));
        if (!Target) return;
        Quaternion rot = Quaternion.Euler(Pitch, Yaw, 0f);
        transform.position = Target.position - rot * Vector3.forward * Distance;
        transform.rotation = rot;
    }
}
