/*
 * Keeps a marker hovering over its target and facing opposite the target's heading. Once the
 * target is missing, it gives its material a faint, uniform grey texture a single time.
 * Positioning runs in LateUpdate, after the target has moved that frame.
 */
using UnityEngine;

public class EnemyArrowsFollow : MonoBehaviour
{
    public Transform Target;
    private float posY;
    private float rotX;
    private float rotY;
    private float rotZ;
    private Texture2D texture;
    private bool OneUpdate = true;

    private void Start()
    {
    }

    private void LateUpdate()
    {
        if (Target)
        {
            rotY = Target.transform.eulerAngles.y + 180f;
            posY = 5f;

            transform.position = new Vector3(Target.position.x, posY, Target.position.z);
            // rotX and rotZ are never assigned, so the marker turns only about Y; a target yaw of
            // 30 gives 210.
            Quaternion rotateTo = Quaternion.Euler(rotX, rotY, rotZ);
            transform.rotation = rotateTo;
        }
        else if(OneUpdate)
        {
            texture = new Texture2D(512, 512);
            GetComponent<Renderer>().material.mainTexture = texture;

            Color color = new Color(0.453f, 0.453f, 0.453f, 0.15f);

            for (int y = 0; y < texture.height; y++)
            {
                for (int x = 0; x < texture.width; x++)
                {
                    texture.SetPixel(x, y, color);
                }
            }

            texture.Apply();
            // Clearing the flag stops the grey fill from repeating on every frame the target stays
            // missing.
            OneUpdate = false;
        }
    }
}
