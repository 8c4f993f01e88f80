using UnityEngine;

/// <summary>
/// Keeps the chase camera out of walls: when something lies between the car and the wanted camera
/// spot, the camera distance shrinks to the obstacle (never below the minimum) and eases back out.
/// </summary>
[System.Serializable]
public class CameraCollisionExtention {

    [SerializeField] float minDistance = 3f;
    [SerializeField] float maxDistance = 6f;
    [SerializeField] float heightCheck = 1f;
    [SerializeField] float wallOffset = 0.3f;
    [SerializeField] float returnSpeed = 5f;

    Transform camera;
    float distance = 6f;

    public float Distance { get { return distance; } }

    /// <summary>
    /// range.x is the closest the camera may come, range.y the distance it keeps with nothing in
    /// the way.
    /// </summary>
    public void DetectHitInit(Vector2 range, Transform cameraTransform) {
        minDistance = Mathf.Min(range.x, range.y);
        maxDistance = range.y;
        camera = cameraTransform;
        distance = maxDistance;
    }

    public void DetectHit(Transform target) {
        if (!target) return;
        Vector3 origin = target.position + Vector3.up * heightCheck;
        Vector3 back = camera ? camera.position - origin : -target.forward;
        back.y = 0;
        if (back.magnitude < 0.01f) back = -target.forward;
        RaycastHit hit;
        float wanted = maxDistance;
        if (Physics.Raycast(origin, back.normalized, out hit, maxDistance))
            wanted = Mathf.Max(minDistance, Vector3.Distance(origin, hit.point) - wallOffset);
        // Pulled in at once so the wall is never crossed, eased back out afterwards.
        distance = wanted < distance ? wanted : Mathf.Lerp(distance, wanted, returnSpeed * Time.deltaTime);
    }
}
