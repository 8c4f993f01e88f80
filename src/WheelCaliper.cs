//This script places its gameobject above and alligned to the angle of a wheel
using UnityEngine;

/// <summary>
/// Turns a brake caliper with steering only, without wheel spin, in local space.
/// </summary>
public class WheelCaliper : MonoBehaviour
{
    public WheelCollider CorrespondingCollider; //The collider where we are taking the pose from

    void Update()
    {
        transform.localRotation = CorrespondingCollider.transform.localRotation * Quaternion.Euler(0, CorrespondingCollider.steerAngle, 0); //The object's new rotation is based on the wheelcollider's rotation (so that it points towards the same way); the mesh's place and transform.Euler are there to align the object properly and might not be needed in your situation.
    }
}
