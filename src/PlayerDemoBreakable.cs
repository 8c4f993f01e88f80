/*
 * Demo player controls: Fire1 launches a projectile forward from the player, R repairs the
 * breakables through the manager, and a crosshair is drawn at the centre of the screen on each GUI
 * pass.
 */
using UnityEngine;

public class PlayerDemoBreakable : MonoBehaviour
{

    public Texture2D crosshair;
    public Transform projectile;
    public Transform managerObject;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetButtonDown("Fire1"))
        {
            Transform proj = Instantiate(projectile, transform.position + transform.forward * 1.0f, transform.rotation);
            proj.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 20000.0f);
        }

        if (Input.GetKeyDown(KeyCode.R) && managerObject != null)
        {
            managerObject.GetComponent<BreakableObjectManager>().ResetObjects();
        }


    }

    void OnGUI()
    {
        // The 50-pixel square is offset by half its size, so its centre sits at the screen centre.
        GUI.DrawTexture(new Rect((Screen.width * 0.5f) - 25.0f, (Screen.height * 0.5f) - 25.0f, 50.0f, 50.0f), crosshair);

    }
}
