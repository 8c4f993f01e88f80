/*
 * Forwards this object's collisions to the assigned destructionController's OnCollisionEnterEvent.
 */
using UnityEngine;

public class ChildCollider : MonoBehaviour
{
    public PreDestructedObjects destructionController;

    private void OnCollisionEnter(Collision collision)
    {
        destructionController.OnCollisionEnterEvent(collision);
    }
}
