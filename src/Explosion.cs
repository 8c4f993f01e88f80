using UnityEngine;

public class Explosion : MonoBehaviour
{
    public float x;
    public Color y;

    // Update is called once per frame
    void Update()
    {
        // An x of 0 gives white, 50 mid-grey, and 100 or above black.
        y = Color.Lerp(Color.white, Color.black, x / 100);
    }
}
