/*
 * Places a marker over the player transform read from RCCCarCamera at Start, with its height and
 * angle chosen by the cam and aim flags. If the player is lost, an object named PlayerArrow gets a
 * faint grey texture once.
 */
using UnityEngine;

public class MainArrowFollow : MonoBehaviour
{
    private Transform Target;
    public bool cam;
    public bool aim;
    private float posY;
    private float rotX;
    private float rotY;
    private float rotZ;
    private Texture2D texture;
    private bool OneUpdate = true;

    private void Start()
    {
        Target = RCCCarCamera.instance.playerTransform;
    }

    private void LateUpdate()
    {
        if (Target)
        {
            if (cam)
            {
                rotX = 90f;
                rotY = Target.transform.eulerAngles.y;
                posY = 100f;
            }
            // aim is checked after cam, so with both set the aim values win: pitch 0, reversed
            // yaw, height 10.
            if (aim)
            {
                rotX = 0f;
                rotY = Target.transform.eulerAngles.y + 180f;
                posY = 10f;
            }
            else if (!cam)
            {
                // With neither flag set, the marker keeps its current height, and rotX and rotY
                // keep whatever they last held, which starts at 0.
                posY = transform.position.y;
            }

            rotZ = 0f;
            transform.position = new Vector3(Target.position.x, posY, Target.position.z);
            Quaternion rotateTo = Quaternion.Euler(rotX, rotY, rotZ);
            transform.rotation = rotateTo;
        }
        else if (name == "PlayerArrow" && OneUpdate)
        {
            texture = new Texture2D(512, 512);
            GetComponent<Renderer>().material.mainTexture = texture;

            Color color = new Color(0.453f, 0.453f, 0.453f, 0.25f);

            for (int y = 0; y < texture.height; y++)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    texture.SetPixel(x, y, color);
                }
            }

            texture.Apply();
            OneUpdate = false;
        }
    }
}
