/*
 * Breaks one pipe when it is struck hard enough or when its building falls, then reports to the
 * building's controller.
 */
using UnityEngine;

public class DestroyPipe : MonoBehaviour
{
    public GameObject destructed;
    public GameObject original;

    public bool destroyed;

    public DestroyBuilding mainController;

    private void OnCollisionEnter(Collision other)
    {

        if (other.collider.GetComponent<Rigidbody>())
        {
            Rigidbody hitBody = other.collider.GetComponent<Rigidbody>();

            // A hit breaks the pipe when mass times impact speed is above 500; for example, a 10
            // kg body at 60 m/s gives 600.
            if (hitBody.mass * other.relativeVelocity.magnitude > 500)
            {
                DestroyPipes();
            }
        }
    }

    public void DestroyPipes()
    {
        if (!destroyed)
        {
            destroyed = true;
            original.SetActive(false);
            destructed.SetActive(true);
            mainController.CheckPipes(this.gameObject);
        }
    }
}
