//This script places its gameobject above and alligned to the angle of a wheel
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Places a wheel mesh on the ground under its collider, only in the menu scene.
/// </summary>
public class WheelAlign : MonoBehaviour
{
    private bool active;
    public WheelCollider CorrespondingCollider; //The collider where we are taking the pose from

    private void Start()
    {
        // Decided once at Start; the object must be recreated to react to a scene change.
        active = SceneManager.GetActiveScene().name == "Menu";
    }

    void Update()
    {
        if (!active)
            return;
        //Variables to store...
        RaycastHit hitInformation; //...collision data...
        Vector3 startPoint = CorrespondingCollider.transform.TransformPoint(CorrespondingCollider.center); //...raycast starting point...

        // Cast length covers full suspension plus radius, so the wheel centre sits one radius
        // above the contact point.
        if (Physics.Raycast(startPoint, -CorrespondingCollider.transform.up, out hitInformation, CorrespondingCollider.suspensionDistance + CorrespondingCollider.radius)) //The physics raycast, from the starting point, towards the bottom of the car. It will store its data in the "hitInformation" variable. The raycast's maximum length is the suspension's distance added by the wheelcollider's radius
            transform.position = hitInformation.point + CorrespondingCollider.transform.up * CorrespondingCollider.radius; //Moving the object if the raycast has hit something...
        else transform.position = startPoint - CorrespondingCollider.transform.up * CorrespondingCollider.suspensionDistance; //...or placing it to the maximum length of the raycast, if it has hit nothing.
        transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(0, CorrespondingCollider.steerAngle, transform.rotation.z); //The object's new rotation is based on the wheelcollider's rotation (so that it points towards the same way); the mesh's place and transform.Euler are there to align the object properly and might not be needed in your situation.
    }
}
