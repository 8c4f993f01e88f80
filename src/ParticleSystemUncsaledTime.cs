/*
 * Keeps a ParticleSystem playing while the game is nearly or fully paused by stepping it with
 * unscaled time.
 */
using UnityEngine;

public class ParticleSystemUncsaledTime : MonoBehaviour
{

    ParticleSystem ps;


    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (Time.timeScale < 0.01f && ps)
        {

            ps.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}
