using UnityEngine;

public class Projectile : MonoBehaviour
{
    private float timer;
    // Use this for initialization
    void Start()
    {
        // Counted down by frame time; the projectile removes itself after about five seconds.
        timer = 5.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
